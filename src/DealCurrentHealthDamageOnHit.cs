/*
 * Deals Normal damage equal to percent of the hit enemy's current health, so 0.1 of 200 gives 20.
 * The crit copies the triggering hit only when can_crit is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "CurrentHPDMG")]
public class DealCurrentHealthDamageOnHit : OnHitAttack
{
    [SerializeField]
    private float percent;
    [SerializeField]
    private bool can_crit;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        var new_damage = new Damage(attacker, hit, hit.health.value * percent, Damage.Type.Normal, (can_crit) ? damage.is_crit : false);

        new_damage.DealDamage();
    }
}

/*
 * Deals Normal damage equal to percent of the hit enemy's maximum health, so 0.05 of 400 gives 20.
 * The crit follows the triggering hit only when can_crit is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "MaxHPDMG")]
public class DealMaxHPDamageOnHit : OnHitAttack
{
    [SerializeField]
    private float percent;
    [SerializeField]
    private bool can_crit;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        var new_damage = new Damage(attacker, hit, hit.health.max * percent, Damage.Type.Normal, (can_crit) ? damage.is_crit : false);

        new_damage.DealDamage();
    }
}

/*
 * Deals a fixed amount of the configured damage type to the hit enemy. It inherits the triggering
 * hit's crit only when is_crit_capable is set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "Damage")]
public class DealDamageOnHit : OnHitAttack
{
    [SerializeField]
    private Damage.Type type;
    [SerializeField]
    private float amount;
    [SerializeField]
    private bool is_crit_capable;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        var new_damage = new Damage(attacker, hit, amount, type, (is_crit_capable) ? damage.is_crit : false);
        new_damage.DealDamage();
    }
}

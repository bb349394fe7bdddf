/*
 * Deals area damage around the hit enemy. One damage template is shared by every enemy in range,
 * and a visual effect is spawned if one is configured.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "AreaDamage")]
public class DealAreaDamageOnHit : OnHitAttack
{
    [SerializeField]
    private float range;

    [SerializeField]
    private Damage.Type type;
    [SerializeField]
    private float amount;

    [SerializeField]
    private float damage_ratio;
    [SerializeField]
    private float strength_ratio;

    [SerializeField]
    private bool is_crit_capable;

    [SerializeField]
    private UnitScalingEffect on_hit_effect;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        // The amount is a flat value plus scaled hit damage plus scaled attacker strength. For
        // example, amount 5, damage_ratio 0.5 on a 20 hit and strength_ratio 1 at strength 3 gives
        // 5 + 10 + 3 = 18. The crit carries over only when is_crit_capable is set.
        var template = new DamageTemplate(attacker, 
            amount + damage_ratio * damage.damage + strength_ratio * attacker.unit.strength, 
            type, 
            (is_crit_capable) ? damage.is_crit : false);

        // The search radius is range multiplied by the attacker's area_of_effect, centred on the
        // hit enemy.
        foreach (var enemy in Utilities.GetEnemiesWithinRange(hit.transform.position, range * attacker.unit.area_of_effect))
        {
            template.GetDamage(enemy).DealDamage();

            // The effect is spawned inside the loop at the hit position, once per damaged enemy.
            // SetRadius receives the attacker's unit and the unscaled range.
            if (on_hit_effect)
            {
                var new_effect = Instantiate(
                    on_hit_effect, 
                    hit.transform.position, 
                    Quaternion.identity);
                new_effect.SetRadius(attacker.unit, range);
            }
        }
    }
}

/*
 * Deals extra non-crit Normal damage proportional to the attacker-to-target distance. For example,
 * 0.02 per unit at 10 units on a 50 pre-mitigation hit adds 0.02 × 10 × 50 = 10.
 */
using UnityEngine;

[CreateAssetMenu(menuName = OnHitAttack.folder + "Distance")]
public class DistanceBonusDamageOnHit : OnHitAttack
{
    [SerializeField]
    private float percent_per_unit;

    public override void TriggerOnHit(Enemy hit, IDamageSource attacker, Damage damage)
    {
        var new_damage = new Damage(attacker, hit, 
            damage.pre_mitigated_damage * percent_per_unit * Vector2.Distance(hit.transform.position, attacker.position),
            Damage.Type.Normal, false);

        new_damage.DealDamage();
    }
}

/*
 * Fires number_of_bolts bolts from the cast point, evenly spaced around a full circle and starting
 * straight up, each reaching the cast's scaled effect range. For each bolt, the first active enemy
 * in the linecast results takes damage from a shared template and the bolt visual ends at the hit
 * point; a bolt that hits nothing draws its full length.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/CircleBolt")]
public class CircleBoltAttack : AbilityEffect
{
    [SerializeField] private int number_of_bolts;
    [SerializeField] private float strength_ratio;
    [SerializeField] private BoltEffectSO line;
    [SerializeField] private LayerMask layer_mask;

    public override void DoEffect(AbilityInstance info)
    {
        // Damage is strength times strength_ratio, with one crit roll shared by every bolt.
        DamageTemplate template = new DamageTemplate(info, info.unit.strength * strength_ratio, Damage.Type.Normal, info.unit.RollCrit());
        // With 4 bolts the step is 90 degrees: up, then left, down and right.
        float degrees = 360f / number_of_bolts;
        Vector2 facing = Vector2.up;

        for (int i = 0; i < number_of_bolts; i++)
        {
            var things_hit = Physics2D.LinecastAll(info.position, info.position + facing * info.unit_modified_effect_range, layer_mask);
            if (things_hit.Length != 0)
            {
                for (int t = 0; t < things_hit.Length; t++)
                {
                    var hit_enemy = FightManager.GetEnemy(things_hit[t].collider);
                    // Non-enemy and inactive hits are passed over; if every hit is passed over, no
                    // visual is spawned for that bolt.
                    if (hit_enemy == null || !hit_enemy.is_active)
                    {
                        continue;
                    }

                    Damage damage = template.GetDamage(hit_enemy);
                    damage.DealDamage();
                    line.SpawnEffect(info.unit, info.position, things_hit[t].point);
                    // Each bolt damages at most one enemy.
                    break;
                }
            }
            else
            {
                line.SpawnEffect(info.unit, info.position, info.position + facing * info.unit_modified_effect_range);
            }

            // Each turn is about the z axis, the one that rotates directions in the 2D plane.
            facing = Quaternion.Euler(0, 0, degrees) * facing;
        }
    }
}

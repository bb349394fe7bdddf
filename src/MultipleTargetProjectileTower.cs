/*
 * Fires a spread of projectiles across the current target list, cycling back over the list until
 * the rank-scaled shot count is used up. All shots share one crit roll through a DamageTemplate,
 * and each projectile's damage is noted on its target's tracker before launch.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleTargetProjectileTower : ProjectileTower
{
    [SerializeField] private int base_targets;
    [SerializeField] private int targets_per_rank;

    protected override void Attack()
    {
        IReadOnlyList<Enemy> targets = this.targets.GetTargets(targeting_priority);
        if (targets == null || targets.Count == 0) return;
        int targets_remaining = base_targets + targets_per_rank * (unit.rank + 1);
        DamageTemplate template = new DamageTemplate(
            source: this,
            base_damage: strength,
            damage_type: Damage.Type.Normal,
            is_crit: RollCrit()
        );
        // When there are fewer targets than shots, the outer loop wraps around, so the first
        // targets in the list take extra projectiles.
        while (targets_remaining > 0)
        {
            for (int i = 0; i < targets.Count && targets_remaining > 0; i++)
            {
                Projectile projectile = Instantiate(this.projectile, transform.position, Quaternion.FromToRotation(Vector3.up, targets[i].transform.position - transform.position));
                // With three targets and three shots, the offsets are -45 at i 0 (0/3), 0 at i 1
                // (1/2), and 45 at i 2, because Mathf.Lerp clamps 2/1 to 1.
                float offset = Mathf.Lerp(-45f, 45f, (float)i / targets_remaining);
                projectile.transform.rotation *= Quaternion.Euler(0f, 0f, offset);

                Damage incoming_damage = template.GetDamage(targets[i]);
                targets[i].incoming_damage_tracker.NoteIncomingDamage(incoming_damage);
                
                projectile.SetUnit(unit);
                projectile.Launch(targets[i], e => DamageEnemy(incoming_damage, e), offset);
                targets_remaining--;
            }
        }
    }
}

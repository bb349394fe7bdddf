/*
 * Spawns a scaling effect at the enemy's position, either with a fixed radius scaled by the
 * tower's area of effect or letting the effect size itself from the tower's unit.
 */
using UnityEngine;

public class SpawnScalingObjectEffect : AttackEffect
{
    [SerializeField] private UnitScalingEffect to_spawn = null;
    [SerializeField] private bool is_scale_override = false;
    [SerializeField] private float radius = 0;

    public override void SpawnEffect(Tower tower, Enemy enemy)
    {
        UnitScalingEffect effect = Instantiate(to_spawn);
        effect.transform.position = enemy.transform.position;
        if (is_scale_override)
        {
            // A radius of 2 with an area of effect of 1.5 gives 3.
            effect.SetRadius(tower.unit, radius * tower.area_of_effect);
        }
        else
        {
            effect.ScaleRadius(tower.unit);
        }
    }
}

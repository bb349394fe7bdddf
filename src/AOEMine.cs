/*
 * A mine whose blast hits every enemy within its range scaled by the arming unit's area of effect,
 * then spawns an explosion effect at the mine sized from that unit and the base range.
 */
using UnityEngine;

public class AOEMine : Mine
{
    [SerializeField] private float range;
    [SerializeField] private UnitScalingEffect explosion;
    Unit unit;
    float area_of_effect;

    public override void Arm(OnHit on_hit, Unit source)
    {
        base.Arm(on_hit, source);
        // Copied once at arming, so the blast size stays fixed for this mine's life.
        area_of_effect = source.area_of_effect;
        unit = source;
    }

    protected override void TriggerAttack(Enemy enemy)
    {
        // The enemy that set the mine off is hit only if this range query returns it.
        foreach (Enemy enemy_within_range in Utilities.GetEnemiesWithinRange(transform.position, range * area_of_effect))
        {
            on_hit?.Invoke(enemy_within_range);
        }
        UnitScalingEffect effect = Instantiate(explosion);
        effect.transform.position = transform.position;
        effect.SetRadius(unit, range);
    }
}

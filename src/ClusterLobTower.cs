/*
 * When a lob explodes, the base explosion runs first. Then number_of_secondary smaller lobs are
 * spawned, spread evenly in a circle. Each lands spread_distance away and deals strength times
 * secondary_damage_ratio, with one crit roll shared by all secondaries.
 */
using UnityEngine;

public class ClusterLobTower : LobTower
{
    [SerializeField]
    private int number_of_secondary;

    [SerializeField]
    private float spread_distance;

    [SerializeField]
    private Lob secondary_lob;

    [SerializeField]
    private float secondary_radius;

    [SerializeField]
    private float secondary_damage_ratio;

    protected override void OnExplode(Vector2 position, float radius)
    {
        base.OnExplode(position, radius);
        DamageTemplate damage = new DamageTemplate(this, strength * secondary_damage_ratio, Damage.Type.Normal, RollCrit());
        for (int i = 0; i < number_of_secondary; i++)
        {
            // Example: 4 secondaries are rotated 0, 90, 180 and 270 degrees.
            Quaternion rot = Quaternion.Euler(0, 0, i * (360f/number_of_secondary));
            Lob l = Instantiate(secondary_lob, position, rot);
            // Secondary blast size scales with area_of_effect, like the primary one.
            float size = secondary_radius * area_of_effect;
            l.SetUnit(unit);
            l.Launch(position + (Vector2)(rot*Vector2.up*spread_distance), (e)=>DamageEnemy(damage, e), size, 0.5f);
            l.onExplode += (p) => OnSecondaryExplode(p, size);
        }
    }

    /// <summary>
    /// Calls base.OnExplode, not this override, so secondary explosions spawn no further
    /// secondaries.
    /// </summary>
    private void OnSecondaryExplode(Vector2 position, float radius)
    {
        base.OnExplode(position, radius);
    }

    private void DamageEnemy(DamageTemplate damage, Enemy enemy)
    {
        // Skips enemies that turned inactive while the lob was in flight.
        if (!enemy.is_active)
        {
            return;
        }
        Damage dmg = damage.GetDamage(enemy);
        dmg.DealDamage();
        TriggerOnHit(enemy, this, dmg);
    }
}

/*
 * Deals full damage around the cast point, then throws a ring of lobbed secondary bombs. Each bomb
 * can spawn another ring where it lands. number_of_secondary lobs spread evenly around each
 * explosion at spread_distance. Each lob's explosion shows a visual and, while its chain count is
 * still non-negative, launches another ring. Secondary damage is strength times
 * secondary_damage_ratio, with one crit roll per ring.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/ClusterBomb")]
public class ClusterBombEffect : AbilityEffect
{
    [SerializeField]
    private int number_of_chains;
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
    [SerializeField]
    private UnitScalingEffect effect;

    public override void DoEffect(AbilityInstance info)
    {
        DamageTemplate damage = new DamageTemplate(info, info.strength, Damage.Type.Normal, info.unit.RollCrit());
        UnitScalingEffect visuals = Instantiate(effect, info.position, Quaternion.identity);
        visuals.SetRadius(info.unit, info.unit_modified_effect_range);
        foreach (Enemy enemy in Utilities.GetEnemiesWithinRange(info.position, info.unit_modified_effect_range))
        {
            damage.GetDamage(enemy).DealDamage();
        }
        // The ring radius is secondary_radius scaled by the unit's area of effect. The count
        // starts at number_of_chains - 1.
        SpawnSecondaries(info, info.position, secondary_radius * info.unit.area_of_effect, number_of_chains - 1);
    }

    private void OnSecondaryExplode(AbilityInstance info, Vector2 position, float radius, int count)
    {
        UnitScalingEffect visuals = Instantiate(effect, position, Quaternion.identity);
        visuals.SetUnscaledRadius(info.unit, radius);

        // Trace with number_of_chains 2: the first ring gets count 1, its explosions spawn a ring
        // with count 0, and that ring's explosions receive -1 and stop. That makes two rings in
        // total.
        if (count < 0) return;
        SpawnSecondaries(info, position, radius, count);
    }

    private void SpawnSecondaries(AbilityInstance info, Vector2 position, float radius, int count)
    {
        // One crit roll is shared by every lob in this ring.
        DamageTemplate damage = new DamageTemplate(info, info.strength * secondary_damage_ratio, Damage.Type.Normal, info.unit.RollCrit());
        for (int i = 0; i < number_of_secondary; i++)
        {
            // Evenly spaced angles; for example, 4 secondaries fly at 0, 90, 180 and 270 degrees.
            Quaternion rotation = Quaternion.Euler(0, 0, i * (360f / number_of_secondary));
            Lob lob = Instantiate(secondary_lob, position, rotation);
            lob.SetUnit(info.unit);
            lob.Launch(position + (Vector2)(rotation * (Vector2.up * spread_distance)), (Enemy enemy) => DamageEnemy(damage, enemy), radius, 0.5f);
            // Each lob carries count - 1 to its explosion, which decides whether the chain
            // continues.
            lob.onExplode += (Vector2 p) => OnSecondaryExplode(info, p, radius, count - 1);
        }
    }

    private void DamageEnemy(DamageTemplate damage, Enemy enemy)
    {
        // Enemies already inactive when a lob lands take no damage.
        if (!enemy.is_active) return;
        Damage dmg = damage.GetDamage(enemy);
        dmg.DealDamage();
    }
}

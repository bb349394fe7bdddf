/*
 * Turns every enemy held by a tracker into an explosion centred on that enemy, sized by a fixed
 * radius and damaging by a share of that enemy's max health. DoEffect first records each tracked
 * enemy's max health and position as an Explosion, then detonates them one by one. Explode spawns
 * the circle visual, builds one non-crit damage template and hits every enemy inside the radius
 * scaled by the caster's area of effect.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Ability/Effect/Untargeted/ExplodeTracked")]
public class AOEExplodeTracked : AbilityEffect
{
    [SerializeField] private float radius;
    [SerializeField] private UnitScalingEffect effect;
    [SerializeField] private TrackBuffEffect tracker;
    [SerializeField] private float max_hp_percent;

    public override void DoEffect(AbilityInstance info)
    {
        // Every snapshot is taken before any damage is dealt, so each explosion uses the position
        // and max health read before any explosion ran.
        List<Explosion> explosions = new List<Explosion>();
        foreach (Enemy enemy in tracker.GetEnemies())
        {
            explosions.Add(new Explosion(enemy.health.max, enemy.transform.position));
        }

        foreach (Explosion explosion in explosions)
        {
            Explode(info, explosion.position, explosion.max_health);
        }
    }

    private void Explode(AbilityInstance info, Vector2 position, float max_health)
    {

        UnitScalingEffect circle = Instantiate(effect, position, Quaternion.identity);
        circle.SetRadius(info.unit, radius);

        // max_hp_percent is used as a fraction: a tracked enemy with 200 max health and a value of
        // 0.25 makes a 50-damage blast for everything caught in it.
        DamageTemplate template = new DamageTemplate(info, max_health * max_hp_percent, Damage.Type.Normal, false);

        // The hit search scales radius by the caster's area of effect, while SetRadius above is
        // given the raw radius together with the unit.
        List<Enemy> enemies = Utilities.GetEnemiesWithinRange(position, radius * info.unit.area_of_effect);
        foreach (Enemy enemy in enemies)
        {
            Hit(template, info, enemy);
        }
    }

    private void Hit(DamageTemplate template, AbilityInstance info, Enemy enemy)
    {
        Damage damage = template.GetDamage(enemy);
        damage.DealDamage();
    }

    /// <summary>
    /// Holds the values read from one tracked enemy before any explosion runs.
    /// </summary>
    private class Explosion
    {
        public float max_health;
        public Vector2 position;
        public Explosion(float max_health, Vector2 position)
        {
            this.max_health = max_health;
            this.position = position;
        }
    }
}

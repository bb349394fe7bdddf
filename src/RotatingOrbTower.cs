/*
 * Spawns an orb field that circles the tower for lifetime seconds and, from the orb's position,
 * shoots projectiles at random enemies inside the field. Enter and exit events keep a local list
 * of the enemies in the field. The coroutine moves the orb every physics step while it waits first
 * for the attack cooldown, then for the previous projectile to finish, then for an enemy to be
 * present. Each projectile's damage is noted on its target's tracker at launch and dealt on hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotatingOrbTower : Tower
{
    [SerializeField] private Field orb;
    [SerializeField] private Projectile orb_projectile;
    [SerializeField] private float lifetime;
    [SerializeField] private float orb_attack_speed;
    [SerializeField] private float orb_radius;
    [SerializeField] private float rotation_speed;
    [SerializeField] private float start_distance;
    [SerializeField] private float distance_growth;

    public override Type type => Tower.Type.RotatingHitbox;

    public override IReadOnlyList<Enemy> GetEnemiesInRange()
    {
        return Utilities.GetEnemiesWithinRange(transform.position, range);
    }

    protected override void Attack()
    {
        Field orb = Instantiate(this.orb, transform.position, Quaternion.identity);
        orb.Enable();
        // The radius passed is twice orb_radius scaled by area_of_effect, for example orb_radius
        // 0.5 with area_of_effect 1.2 gives 1.2.
        orb.SetRadius(2 * orb_radius * area_of_effect);
        StartCoroutine(OrbLife(orb));
    }

    private System.Collections.IEnumerator OrbLife(Field orb)
    {
        List<Enemy> in_range = new List<Enemy>();
        float time_elapsed = 0f;
        float time_til_next_attack = 0f;
        float angle = 0f;
        // The centre is captured once, so the orbit stays around the point where the tower stood
        // when the orb was made.
        Vector2 source = transform.position;
        float distance = start_distance;
        Enemy last_target = null;
        Projectile current_projectile = null;
        orb.onFieldEnterGeneral += (f, e) => in_range.Add(e);
        orb.onFieldExitGeneral += (f, e) => in_range.Remove(e);
        while (time_elapsed < lifetime)
        {
            while (time_til_next_attack > 0)
            {
                yield return new WaitForFixedUpdate();
                time_elapsed += Time.deltaTime;
                time_til_next_attack -= Time.deltaTime;
                // distance is reduced by distance_growth per second but is never allowed below
                // start_distance, which is also its starting value.
                distance = Mathf.Max(distance - distance_growth * Time.deltaTime, start_distance);
                orb.transform.position = angle.GetUnitVector() * distance + source;
                angle += rotation_speed * Time.deltaTime;
                // Keeps angle below 360, for example 350 plus a 20 degree step becomes 10.
                while (angle >= 360f)
                {
                    angle -= 360f;
                }
            }

            // Only one orb projectile is in flight at a time, so this loop keeps orbiting while
            // the last one is still launched.
            while (current_projectile != null && current_projectile.is_launched)
            {
                yield return new WaitForFixedUpdate();
                time_elapsed += Time.deltaTime;
                time_til_next_attack -= Time.deltaTime;
                distance = Mathf.Max(distance - distance_growth * Time.deltaTime, start_distance);
                orb.transform.position = angle.GetUnitVector() * distance + source;
                angle += rotation_speed * Time.deltaTime;
                while (angle >= 360f)
                {
                    angle -= 360f;
                }
            }
            
            // Once the cooldown is over but the field is empty, the orb keeps orbiting without
            // firing, and this time still counts toward lifetime.
            while (time_til_next_attack <= 0 && in_range.Count <= 0)
            {
                yield return new WaitForFixedUpdate();
                time_elapsed += Time.deltaTime;
                distance = Mathf.Max(distance - distance_growth * Time.deltaTime, start_distance);
                orb.transform.position = angle.GetUnitVector() * distance + source;
                angle += rotation_speed * Time.deltaTime;
                while (angle >= 360f)
                {
                    angle -= 360f;
                }
            }

            // The cooldown is reset before firing, so the next wait counts orb_attack_speed from
            // this shot.
            time_til_next_attack = orb_attack_speed;

            Projectile projectile = Instantiate(orb_projectile, orb.transform.position, Quaternion.identity);
            last_target = in_range.GetRandom();
            Damage incoming_damage = new Damage(
                source: this,
                target: last_target,
                base_damage: this.strength,
                damage_type: Damage.Type.Normal,
                is_crit: RollCrit()
            );
            last_target.incoming_damage_tracker.NoteIncomingDamage(incoming_damage);
            projectile.SetUnit(unit);
            // The hit deals the noted incoming_damage, which also takes it off the tracker.
            projectile.Launch(last_target, e => OnEnemyHit(e, incoming_damage), Random.Range(0f, 360f));
            current_projectile = projectile;
        }
        Destroy(orb.gameObject);
    }

    private void OnEnemyHit(Enemy enemy, Damage damage)
    {
        if (!enemy.is_active) return;
        damage.DealDamage();
        TriggerOnHit(enemy, this, damage);
    }
}

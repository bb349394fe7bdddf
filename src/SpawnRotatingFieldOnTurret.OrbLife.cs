using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SpawnRotatingFieldOnTurret
{
    /// <summary>
    /// One orb circling one tower, as RotatingOrbTower's orb does: it waits out orb_attack_speed,
    /// waits for its last projectile to land and for an enemy in the field, then shoots a random
    /// one. The orb is destroyed once lifetime has passed, even with no enemy in reach; its
    /// projectiles are not.
    /// </summary>
    private IEnumerator OrbLife(Tower tower, Field orb)
    {
        List<Enemy> in_range = new List<Enemy>();
        float time_elapsed = 0f;
        float time_til_next_attack = 0f;
        float angle = 0f;
        // The orbit centre is fixed at the tower's position at spawn time.
        Vector2 source = tower.transform.position;
        float distance = start_distance;
        Projectile current_projectile = null;
        // Attack leaves the field disabled; enabling it starts its hitbox and enemy list.
        orb.Enable();
        orb.onFieldEnterGeneral += (f, e) => in_range.Add(e);
        orb.onFieldExitGeneral += (f, e) => in_range.Remove(e);
        while (time_elapsed < lifetime)
        {
            while (time_elapsed < lifetime && (time_til_next_attack > 0 || (current_projectile != null && current_projectile.is_launched) || in_range.Count <= 0))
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
            if (time_elapsed >= lifetime) break;

            time_til_next_attack = orb_attack_speed;

            Projectile projectile = Instantiate(orb_projectile, orb.transform.position, Quaternion.identity);
            projectile.SetUnit(tower.unit);
            // OnEnemyHit makes its own Damage from the tower, so no incoming damage is noted here.
            projectile.Launch(in_range.GetRandom(), e => OnEnemyHit(e, tower), Random.Range(0f, 360f));
            current_projectile = projectile;
        }
        Destroy(orb.gameObject);
    }
}

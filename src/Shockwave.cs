/*
 * Projectile attack that, once launched, moves in a straight line every physics step and calls its
 * hit callback once for each enemy it touches. It ends when it has hit max_hits enemies or its
 * lifetime runs out. At that point it raises onEndLife with its position and destroys itself.
 * FixedUpdate and the trigger callbacks depend on the direction, timeout and hit set that Launch
 * sets up.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shockwave : Attack
{
    [SerializeField]
    private LayerMask hit_mask;
    [SerializeField]
    private float _speed;
    public float speed
    {
        get { return _speed; }
    }

    /// <summary>
    /// Raised with the final position when the wave ends, whether by reaching the hit cap or by
    /// timing out.
    /// </summary>
    public event OnEndLife onEndLife;
    public delegate void OnEndLife(Vector2 position);

    /// <summary>
    /// Makes Launch one-shot, so any later calls are ignored.
    /// </summary>
    private bool is_launched = false;

    private float time_out;

    private Vector3 direction;

    private int max_hits;

    private HashSet<Enemy> enemies;

    /// <summary>
    /// target is used as a direction, not a point. max_targets 0 means hits are unlimited.
    /// </summary>
    public void Launch(Vector3 target, OnHit on_hit, int max_targets = 0, float range = 0f)
    {
        if (is_launched) return;
        is_launched = true;

        this.direction = target;
        this.max_hits = max_targets;
        this.on_hit = on_hit;

        // A range of zero means no range limit. Otherwise range becomes a lifetime: range 10
        // at speed 5 ends the wave 2 seconds after launch.
        if (range == 0f) time_out = float.MaxValue;
        else time_out = Time.time + range / speed;

        // Turns the object so its up axis points along the direction of travel.
        transform.up = direction;

        enemies = new HashSet<Enemy>();
    }

    private void FixedUpdate()
    {
        // Normalizing makes speed units per second, independent of the length of target.
        transform.position += direction.normalized * speed * Time.fixedDeltaTime;

        if (Time.time > time_out)
        {
            EndLife();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Utilities.IsInLayerMask(collision, hit_mask))
        {
            var enemy = FightManager.GetEnemy(collision.gameObject);
            if (CheckHit(enemy))
                Hit(enemy);
        }
    }

    /// <summary>
    /// Stay and exit also attempt the hit, so an enemy that is already overlapping or is leaving
    /// still gets hit once. The hit set prevents repeat hits.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (Utilities.IsInLayerMask(collision, hit_mask))
        {
            var enemy = FightManager.GetEnemy(collision.gameObject);
            if (CheckHit(enemy))
                Hit(enemy);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (Utilities.IsInLayerMask(collision, hit_mask))
        {
            var enemy = FightManager.GetEnemy(collision.gameObject);
            if (CheckHit(enemy))
                Hit(enemy);
        }
    }

    /// <summary>
    /// Rejects null or destroyed enemies, a wave already at its hit cap, and enemies it has already
    /// hit.
    /// </summary>
    private bool CheckHit(Enemy enemy)
    {
        if (!enemy) return false;
        if (CheckEndLife()) return false;
        if (enemies.Contains(enemy)) return false;

        return true;
    }

    /// <summary>
    /// The enemy is recorded after the callback runs. Reaching the cap ends the wave immediately,
    /// so max_hits 3 ends it on the third hit.
    /// </summary>
    private void Hit(Enemy enemy)
    {
        on_hit?.Invoke(enemy);
        enemies.Add(enemy);

        if (CheckEndLife())
        {
            EndLife();
        }
    }

    /// <summary>
    /// A max_hits of zero disables the cap.
    /// </summary>
    private bool CheckEndLife()
    {
        return max_hits != 0 && enemies.Count >= max_hits;
    }

    private void EndLife()
    {
        onEndLife?.Invoke(transform.position);

        Destroy(gameObject);
    }
}

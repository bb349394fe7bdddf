/*
 * A beam-shaped trigger stretched between two points that hits each enemy once when it enters and
 * lets it be hit again only after it leaves. Enable sets the callback, resets the tracked enemies,
 * places the gate at the midpoint, stretches and turns the pivot, and turns the hitbox on. Disable
 * only turns the hitbox off. Trigger callbacks need Enable to have run first, since it creates the
 * enemy list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConduitGate : Attack
{
    [SerializeField] private LayerMask hit_mask = 0;

    [SerializeField] private BoxCollider2D hitbox;
    [SerializeField] private GameObject pivot;

    private List<Enemy> enemies;

    public void Enable(OnHit on_hit, Vector2 start, Vector2 end)
    {
        this.on_hit = on_hit;
        enemies = new List<Enemy>();
        transform.position = (start + end) / 2;
        // The pivot's Y scale is the gap length: start (0,0) and end (0,4) give a position of
        // (0,2), a Y scale of 4 and an angle of 0.
        pivot.transform.localScale = new Vector3(1, (start - end).magnitude, 1);
        // The angle is measured from world up to the start-to-end vector, so the pivot's Y axis
        // lies along the gate.
        pivot.transform.eulerAngles = new Vector3(0, 0, Vector2.SignedAngle(Vector2.up, end - start));

        hitbox.enabled = true;
    }

    public void Disable()
    {
        hitbox.enabled = false;
    }

    private void Enter(Enemy enemy)
    {
        // Ignores an enemy already inside, for example one with several colliders, so it is hit
        // only once per entry.
        if (!enemies.Contains(enemy))
        {
            enemies.Add(enemy);
            on_hit?.Invoke(enemy);
        }
    }

    private void Exit(Enemy enemy)
    {
        // Dropping the enemy lets it be hit again if it re-enters.
        enemies.Remove(enemy);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.IsInLayerMask(hit_mask))
        {
            Enter(collision.gameObject.GetEnemy());
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.IsInLayerMask(hit_mask))
        {
            Exit(collision.gameObject.GetEnemy());
        }
    }
}

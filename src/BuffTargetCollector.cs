/*
 * Tracks the enemies inside this object's 2D trigger, filtered to the Enemy layer, and raises
 * onEnter and onLeave as they come and go. An enemy leaves either through a trigger exit or
 * through its own removal, and both routes end in RemoveEnemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffTargetCollector : MonoBehaviour
{
    public IReadOnlyList<Enemy> enemies_in_range => enemies;

    private List<Enemy> enemies;

    public event System.Action<Enemy> onEnter;
    public event System.Action<Enemy> onLeave;

    /// <summary>
    /// The layer index is looked up once in Awake; both trigger handlers ignore any other layer.
    /// </summary>
    int target_layer;

    private void Awake()
    {
        enemies = new List<Enemy>();
        target_layer = LayerMask.NameToLayer("Enemy");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == target_layer)
        {
            Enemy enemy = FightManager.GetEnemy(collision.gameObject);
            // Objects on the Enemy layer that have no registered Enemy are skipped.
            if (enemy == null) return;
            enemies.Add(enemy);
            // Covers enemies removed while inside, which never send a trigger exit; subscribed
            // before onEnter, whose handlers may remove the enemy.
            enemy.onRemove += RemoveEnemy;
            onEnter?.Invoke(enemy);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == target_layer)
        {
            Enemy enemy = FightManager.GetEnemy(collision.gameObject);
            RemoveEnemy(enemy);
        }
    }

    private void RemoveEnemy(Enemy enemy)
    {
        // If Remove returns false, the enemy already left by the other route, so the
        // unsubscription and onLeave happen only once.
        if (enemies.Remove(enemy))
        {
            enemy.onRemove -= RemoveEnemy;
            onLeave?.Invoke(enemy);
        }
    }
}

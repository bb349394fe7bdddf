/*
 * Listens to one enemy's damage events. When a hit leaves it active with empty health, it spawns
 * count copies of another enemy through FightManager. It subscribes on enable and unsubscribes on
 * disable.
 */
using UnityEngine;

public class OnTakeLethalSpawnEnemies : MonoBehaviour
{
    [SerializeField] private Enemy enemy;
    [SerializeField] private Enemy to_spawn;
    [SerializeField] private int count;
    [SerializeField] private Transform[] spawn_points;

    private void OnEnable() {
        enemy.onTakeDamage += Check;
    }

    private void OnDisable() {
        enemy.onTakeDamage -= Check;
    }

    private void Check(Enemy enemy, Damage damage) {
        // Inactive enemies are skipped.
        if (!enemy.is_active) return;
        if (enemy.health.IsEmpty()) { SpawnChildren(); }
    }

    private void SpawnChildren() {
        for(int i = 0; i < count; i++) {
            if (spawn_points.Length > 0) {
                // Spawn points are used in turn; for example, count 5 with two points uses points
                // 0, 1, 0, 1, 0.
                Singleton<FightManager>.instance.SpawnEnemy(to_spawn, (Vector2)spawn_points[i%spawn_points.Length].position);
            } else {
                Singleton<FightManager>.instance.SpawnEnemy(to_spawn);
            }
        }
    }
}

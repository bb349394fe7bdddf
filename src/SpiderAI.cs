/*
 * Each time the boss reaches its path target, it spawns spawn_count enemies at its position, one
 * every per_spawn_length seconds, and pays a share of its max health for each spawn. Then it picks
 * a new random target.
 */
using System.Collections;
using UnityEngine;

public class SpiderAI : MonoBehaviour
{
    [SerializeField]
    private Enemy boss;
    [SerializeField]
    private SpiderPathfinder pathfinder;
    [SerializeField]
    private Enemy to_spawn;
    [SerializeField]
    private int spawn_count;
    [SerializeField]
    private float per_spawn_length;
    [SerializeField]
    private float health_drain_per_spawn;

    private void Awake()
    {
        pathfinder.onTargetReached += SpawnWave;
    }

    private void SpawnWave()
    {
        StartCoroutine(SpawnRoutine());
    }

    private IEnumerator SpawnRoutine()
    {
        for (int i = 0; i < spawn_count; i++)
        {
            FightManager.instance.SpawnEnemy(to_spawn, transform.position);
            // This is True damage from the world. Example: max health 1000 and drain 0.05 cost 50
            // per spawn.
            boss.TakeDamage(new Damage(GameManager.world, boss, boss.health.max * health_drain_per_spawn, Damage.Type.True));
            yield return new WaitForSeconds(per_spawn_length);
        }
        pathfinder.FindRandomPathTarget();
    }
}

/*
 * Spawns a fight's waves of enemies over time next to the map's entrance tiles. StartSpawning
 * collects spawn points just off the map beside each entrance, then runs SpawnRoutine, which
 * starts one SpawnWave coroutine per wave and waits per_wave_timer between waves unless the Space
 * key or SetNextWaveEarly cuts the wait short. Each wave spawns its groups one at a time,
 * per_group_timer apart, and each enemy is scaled by wave index and given the wave's elite bonuses
 * before onEnemyPreped and onEnemySpawned fire. SpawnExtraEnemy adds enemies outside the schedule,
 * scaled by the current wave but without elite bonuses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    [SerializeField]
    private float per_group_timer;
    [SerializeField]
    private float per_wave_timer;
    [SerializeField]
    private WaveEvent onWaveUnityEvent;

    public event System.Action<Enemy> onEnemyPreped;
    public event System.Action<Enemy> onEnemySpawned;
    public event System.Action<Enemy> onExtraEnemyCreated;
    public event System.Action<Wave> onWaveSpawned;

    public bool is_wave_spawning { get; private set; }
    public bool is_last_wave_spawned { get; private set; }
    public float wave_timer { get { return per_wave_timer; } }
    public float next_wave_time { get; private set; }
    /// <summary>
    /// Fraction of the wait before the next wave that is still left, clamped to 0..1; for example,
    /// with a 10 second timer and 4 seconds left it is 0.4, and once next_wave_time has passed it
    /// is 0.
    /// </summary>
    public float percent_to_next_wave { get { return Mathf.Clamp01((next_wave_time - Time.time) / wave_timer); } }

    private FightSpawnInfo info;
    private List<Vector2> possible_positions;
    /// <summary>
    /// Index of the wave most recently started; SpawnExtraEnemy scales extra enemies by it.
    /// </summary>
    private int current_wave;
    private bool is_wave_timer_skipped;

    public void SpawnExtraEnemy(Enemy enemy)
    {
        // Spawn points are integer tile coordinates, so half a unit is added on each axis to place
        // the enemy at the tile's centre.
        Enemy enemy_to_spawn = Instantiate(enemy, Utilities.GetRandom(possible_positions) + Vector2.one / 2f, Quaternion.identity);
        ScaleEnemy(enemy_to_spawn, current_wave);
        onEnemyPreped?.Invoke(enemy_to_spawn);
        onExtraEnemyCreated?.Invoke(enemy_to_spawn);
    }

    public void SpawnExtraEnemy(Enemy enemy, Vector2 position)
    {
        Enemy enemy_to_spawn = Instantiate(enemy, position, Quaternion.identity);
        ScaleEnemy(enemy_to_spawn, current_wave);
        onEnemyPreped?.Invoke(enemy_to_spawn);
        onExtraEnemyCreated?.Invoke(enemy_to_spawn);
    }

    /// <summary>
    /// Has an effect only while a fight is active; the flag is read and cleared by the wait loop in
    /// SpawnRoutine.
    /// </summary>
    public void SetNextWaveEarly() { if (Singleton<FightManager>.instance.is_fight_active) is_wave_timer_skipped = true; }
    public void StartSpawning(FightSpawnInfo info)
    {
        possible_positions = new List<Vector2>();

        // For each entrance, the four orthogonal neighbours are checked and only those off the map
        // are kept; for example, an entrance at (0,5) on the left edge yields (-1,5).
        foreach (Map.Tile tile in Singleton<FightManager>.instance.map.GetTilesOfType(Map.Tile.Type.Entrance))
        {
            for (int i = -1; i <= 1; i += 2)
            {
                if (!Singleton<FightManager>.instance.map.IsOnMap(i + tile.position.x, tile.position.y)) possible_positions.Add(new Vector2(tile.position.x + i, tile.position.y));
            }

            for (int i = -1; i <= 1; i += 2)
            {
                if (!Singleton<FightManager>.instance.map.IsOnMap(tile.position.x, tile.position.y + i)) possible_positions.Add(new Vector2(tile.position.x, tile.position.y + i));
            }
        }

        // Starting with next_wave_time at the current time keeps percent_to_next_wave at 0 until
        // the first wave begins.
        next_wave_time = Time.time;

        StartCoroutine(SpawnRoutine(info));
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) { SetNextWaveEarly(); }
    }

    private IEnumerator SpawnRoutine(FightSpawnInfo info)
    {
        this.info = info;
        current_wave = 0;

        for (; current_wave < info.wave_count; current_wave++)
        {
            StartCoroutine(SpawnWave(info.waves_to_spawn[current_wave], current_wave));
            next_wave_time = Time.time + per_wave_timer;
            yield return null;

            // After the last wave, is_last_wave_spawned is set and the loop ends without waiting
            // another per_wave_timer.
            if (current_wave == info.wave_count - 1)
            {
                is_last_wave_spawned = true; current_wave = info.wave_count;
            }
            else
            {
                // Waits one frame at a time until the timer runs out; a skip request breaks the
                // wait early and is cleared, so it shortens only this one wait.
                while (Time.time < next_wave_time) { yield return null; if (is_wave_timer_skipped) { is_wave_timer_skipped = false; break; } }
            }
        }
    }

    private IEnumerator SpawnWave(Wave wave, int wave_index)
    {
        // Stays true until every group of this wave has been spawned.
        is_wave_spawning = true;
        onWaveUnityEvent?.Invoke(info, wave, wave_index);
        onWaveSpawned?.Invoke(wave);

        foreach (EnemyGroup group in wave.groups_to_spawn)
        {
            SpawnGroup(group, wave_index, wave.elite_buffs);

            // The wait also follows the last group, so is_wave_spawning stays true for one extra
            // per_group_timer.
            yield return new WaitForSeconds(per_group_timer);
        }


        is_wave_spawning = false;
    }  

    private void SpawnGroup(EnemyGroup enemy_group, int wave_index, IReadOnlyList<EliteBonus> buffs)
    {
        // All enemies in a group share one random spawn point.
        Vector2 position = Utilities.GetRandom(possible_positions) + Vector2.one / 2f;

        foreach (Enemy enemy in enemy_group.enemies_to_spawn)
        {
            Enemy enemy_to_spawn = Instantiate(enemy, position, Quaternion.identity);
            ScaleEnemy(enemy_to_spawn, wave_index, buffs);
            onEnemyPreped?.Invoke(enemy_to_spawn);
            onEnemySpawned?.Invoke(enemy_to_spawn);
        }
    }

    private void ScaleEnemy(Enemy enemy, int wave_index)
    {
        // Each stat's base is multiplied by a per-wave factor from GameManager; for example, base
        // health 100 with a scale of 1.5 becomes 150, and current health is then refilled to the
        // new max.
        enemy.health.ChangeBase(enemy.health.base_value * GameManager.GetEnemyHealthScale(wave_index));
        enemy.health.SetResource(enemy.health.max);
        enemy.speed.ChangeBase(enemy.speed.base_value * GameManager.GetEnemySpeedScale(wave_index));
        enemy.armor.ChangeBase(enemy.armor.base_value * GameManager.GetEnemyArmorScale(wave_index));
    }

    private void ScaleEnemy(Enemy enemy, int wave_index, IReadOnlyList<EliteBonus> buffs)
    {
        // Elite bonuses are applied after wave scaling, in list order.
        ScaleEnemy(enemy, wave_index);

        foreach (EliteBonus buff in buffs)
        {
            buff.Apply(enemy);
        }
    }
}

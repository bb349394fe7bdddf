/*
 * Runs one fight as a singleton: it loads the map from a FightInfo, places units as towers, builds
 * walls on that map and tracks enemies from the wave manager. Wave manager events register each
 * enemy's enemy-layer colliders in a lookup, hook its goal and death events and move a live enemy
 * count; once that count falls to zero after the last wave, the fight ends. SetFightInfo must come
 * before BeginFight, which reads the spawns from fight_info. A player death reported through
 * onLiveLost ends the fight as a loss, while shields or banish chance can send a leaking enemy
 * back to an entrance instead of costing a life.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class FightManager : Singleton<FightManager>
{
    [SerializeField] private WaveManager wave_manager;
    [SerializeField] private MapManager map_manager;
    [SerializeField] private EnemyCountChangeEvent onEnemyCountChange;
    [SerializeField] private UnityEvent onLoss;
    [SerializeField] private FightEvent onFightLoad;
    [SerializeField] private IntEvent onWallsChanged;
    [SerializeField] private GameObject wall;
    /// <summary>
    /// Maps each enemy-layer collider GameObject to its Enemy. It is filled in OnEnemyPreped and
    /// cleared when the enemy dies or leaks, and one enemy may own several entries.
    /// </summary>
    private Dictionary<GameObject, Enemy> collider_gameobject_to_enemies;
    private LayerMask enemy_layer_mask;
    /// <summary>
    /// spawned_towers, placed_units and unit_to_tower are kept in step by PlaceUnit and
    /// RemoveTower; placed_units also caps placements at 10.
    /// </summary>
    private List<Tower> spawned_towers;
    private List<Unit> placed_units;
    /// <summary>
    /// Centres of built walls, which are the tile position plus half a unit.
    /// </summary>
    private List<Vector2> _wall_positions;
    private Dictionary<Unit, Tower> unit_to_tower;
    private Enemy _focused_enemy;

    /// <summary>
    /// Last time scale set through ForceSetTimeScale. A repeated request for 0 is compared against
    /// it to step one physics frame.
    /// </summary>
    private float _time_scale;

    #region Interfaces
    public IMapInfo map { get { return map_manager.map; }}

    public IReadOnlyList<Tower> towers { get { return spawned_towers; }}
    public IReadOnlyList<Vector2> wall_positions { get { return _wall_positions; }}
    
    /// <summary>
    /// Counts every Banish call, boss or not.
    /// </summary>
    public int banish_count { get; private set; }
    #endregion

    #region Events
    public event Action<FightInfo> onFightCompleted;
    public event Action<FightInfo> onFightFailed;
    public event Action<Enemy> onEnemySpawn;
    public event Action<Enemy> onEnemyDie;
    public event Action<Enemy> onBanish;
    public event Action<Enemy, IDamageSource> onUnitBanish;
    public event Action<Unit> onUnitPlaced;
    public event Action<Unit> onUnitRemoved;
    public event Action<Tower> onTowerPlaced;
    public event Action<Vector2> onWallPlaced;
    #endregion

    #region Fight Info
    private int enemy_count = 0;
    public FightInfo fight_info { get; private set; }
    private int silver_reward = 5;

    /// <summary>
    /// Rounded share of silver_reward, scaled by wave_manager.percent_to_next_wave: 0.4 with the
    /// reward at 5 gives 2.
    /// </summary>
    public int current_reward { get { return Mathf.RoundToInt(wave_manager.percent_to_next_wave * silver_reward); } }
    #endregion

    #region Fight State Vars
    public bool is_fight_active { get; private set; }
    public bool is_fight_started { get; private set; }
    public bool is_last_wave_spawned { get { return wave_manager.is_last_wave_spawned; } }
    #endregion

    #region Wall Vars
    public int walls { get; private set; }
    public int shields { get; private set; }
    /// <summary>
    /// Gold price of the next bought wall. It is set to 1 in OnAwake and raised by one after each
    /// purchase.
    /// </summary>
    public int wall_cost { get; private set; }
    #endregion

    #region Public Methods
    public Tower GetTowerIfSpawned(Unit unit)
    {
        // Leaves tower null when the unit has no tower, so callers test the result.
        unit_to_tower.TryGetValue(unit, out var tower);

        return tower;
    }

    public void RemoveTower(Unit unit)
    {
        var tower = GetTowerIfSpawned(unit);
        if (tower)
        {
            // The tile is taken from the tower's position before the tower is deleted, and it is
            // unbuilt afterwards.
            var tile = map.GetTile(tower.position);

            spawned_towers.Remove(tower);
            placed_units.Remove(unit);
            unit_to_tower.Remove(unit);

            tower.DeleteTower();
            map.UnbuildTile(tile);
            
            onUnitRemoved?.Invoke(unit);
        }
    }

    public bool GetIsUnitPlaced(Unit unit)
    {
        return unit_to_tower.ContainsKey(unit);
    }

    /// <summary>
    /// Non-positive counts are ignored, so this never lowers the wall stock.
    /// </summary>
    public void AddWall(int i)
    {
        if (i > 0)
        {
            walls += i;
            onWallsChanged?.Invoke(walls);
        }
    }

    public void SetFightInfo(FightInfo info)
    {
        fight_info = info;
        map_manager.LoadMap(info.map);
        onFightLoad?.Invoke(info);
    }

    public void SetFocusedEnemy(Enemy enemy)
    {
        // Clearing the previous enemy's flag first means this method leaves at most one enemy
        // flagged; passing null only unfocuses.
        if (_focused_enemy != null)
            _focused_enemy.is_focused = false;

        _focused_enemy = enemy;

        if (_focused_enemy != null)
            _focused_enemy.is_focused = true;
    }

    /// <summary>
    /// The change goes through before the fight starts and while it runs. It is refused only after
    /// the fight has ended or been lost.
    /// </summary>
    public void SetTimeScale(float time_scale)
    {
        //Can't change time scale when not fighting
        if (!is_fight_active && is_fight_started)
            return;

        ForceSetTimeScale(time_scale);
    }
    #endregion

    #region Private Methods
    protected override void OnAwake()
    {
        base.OnAwake();

        enemy_layer_mask = LayerMask.GetMask("Enemy");

        collider_gameobject_to_enemies = new Dictionary<GameObject, Enemy>();

        spawned_towers = new List<Tower>();

        placed_units = new List<Unit>();
        _wall_positions = new List<Vector2>();

        unit_to_tower = new Dictionary<Unit, Tower>();

        wall_cost = 1;
    }

    /// <summary>
    /// Asking for 0 when 0 is already stored does not pause again; it runs ManualUpdate to step one
    /// physics frame. Any other value is stored and applied to Time.timeScale.
    /// </summary>
    private void ForceSetTimeScale(float time_scale)
    {
        if (time_scale == 0 && time_scale == _time_scale)
        {
            StartCoroutine(ManualUpdate());
        }
        else
        {
            _time_scale = time_scale;
            Time.timeScale = time_scale;
        }
    }

    /// <summary>
    /// Runs the game at normal speed until the next FixedUpdate has passed, then freezes it again.
    /// </summary>
    private IEnumerator ManualUpdate()
    {
        Time.timeScale = 1;
        yield return new WaitForFixedUpdate();
        Time.timeScale = 0;
    }

    /// <summary>
    /// Preparation registers colliders, spawning hooks goal and death handlers, and extra enemies
    /// are also counted through OnEnemyCreated.
    /// </summary>
    private void Start()
    {
        wave_manager.onEnemyPreped += OnEnemyPreped;
        wave_manager.onEnemySpawned += OnEnemySpawned;
        wave_manager.onWaveSpawned += OnWaveSpawned;
        wave_manager.onExtraEnemyCreated += OnEnemyCreated;

        GameManager.player.onLiveLost += CheckLoss;

        // Adds the player's shield stat, cast to float and then truncated to int, so 2.7 becomes
        // 2.
        shields += (int)(float)GameManager.player.shields;
    }

    /// <summary>
    /// Works without a FightManager in the scene by falling back to GetComponent on the object
    /// itself.
    /// </summary>
    public static Enemy GetEnemy(GameObject gameObject)
    {
        return has_instance ? instance._GetEnemy(gameObject) : gameObject.GetComponent<Enemy>();
    }

    public static Enemy GetEnemy(Collider2D collider2D)
    {
        return GetEnemy(collider2D.gameObject);
    }

    public List<Enemy> GetEnemies()
    {
        // Returns a fresh copy, in which an enemy with several enemy-layer colliders appears once
        // per collider.
        return new List<Enemy>(collider_gameobject_to_enemies.Values);
    }

    //KEY PRESS
    private void Update()
    {
        // Space starts the fight only once a FightInfo has been set, while K calls EndFight and W
        // adds one wall at any time.
        if (!is_fight_started && fight_info != null && Input.GetKeyDown(KeyCode.Space))
        {
            BeginFight();
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            EndFight();
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            AddWall(1);
        }
    }

    public void SpawnEnemy(Enemy enemy)
    {
        wave_manager.SpawnExtraEnemy(enemy);
    }

    public void SpawnEnemy(Enemy enemy, Vector2 position)
    {
        wave_manager.SpawnExtraEnemy(enemy, position);
    }

    //BEGIN FIGHT
    public void BeginFight()
    {
        // Because is_fight_started is never cleared, spawning starts at most once per
        // FightManager. Towers placed before the fight are switched on here, and later ones in
        // PlaceUnit.
        if (is_fight_started) return;
        is_fight_active = true;
        is_fight_started = true;
        wave_manager.StartSpawning(fight_info.spawns);
        foreach (Tower tower in spawned_towers)
        {
            tower.SetActive(true);
        }
    }

    /// <summary>
    /// Acts only on the first death report during an active fight, since is_fight_active is cleared
    /// before the loss events fire.
    /// </summary>
    private void CheckLoss(int lives, bool is_alive)
    {
        if (!is_fight_active) return;
        if (!is_alive)
        {
            is_fight_active = false;
            // Forced because SetTimeScale would refuse now that the fight is inactive; this keeps
            // the game-over flow from staying paused.
            ForceSetTimeScale(1f);
            foreach (Tower tower in spawned_towers)
            {
                tower.SetActive(false);
                tower.unit.ClearBonds();
            }

            onFightFailed?.Invoke(fight_info);
            onLoss?.Invoke();
            GameManager.LoadGameOverScene();
        }
    }

    //END FIGHT
    private void EndFight()
    {
        // Ignored when no fight is running, so a fight ends at most once, whether through K or
        // through the enemy count.
        if (!is_fight_active) return;
        // Sets Time.timeScale directly, so _time_scale keeps its last value.
        Time.timeScale = 1;
        foreach (Tower tower in spawned_towers)
        {
            tower.SetActive(false);
            tower.unit.ClearBonds();
        }

        is_fight_active = false;
        onFightCompleted?.Invoke(fight_info);
    }

    /// <summary>
    /// A boss loses 1% of max health as true damage, stays in place and raises no banish events.
    /// Any other enemy that is still alive goes back to the centre of a random entrance tile and
    /// takes 10% of max health as true damage. Banish events fire for every non-boss, dead or not.
    /// </summary>
    public void Banish(Enemy enemy, IDamageSource source)
    {
        banish_count++;

        if (enemy.tier == Enemy.Tier.Boss)
        {
            var damage = new Damage(source, enemy, enemy.health.max * 0.01f, Damage.Type.True, false);
            damage.DealDamage();
        }
        else
        {
            if (!enemy.is_dead)
            {
                enemy.transform.position = (Vector2)map.GetTilesOfType(Map.Tile.Type.Entrance).GetRandom().position + (Vector2.one / 2);
                enemy.pathfinder_info.Refresh();
                enemy.ResetReachGoal();
                var damage = new Damage(source, enemy, enemy.health.max * 0.1f, Damage.Type.True, false);
                damage.DealDamage();
            }
            
            onBanish?.Invoke(enemy);
            onUnitBanish?.Invoke(enemy, source);
        }
    }

    /// <summary>
    /// Variant without a damage source. Health is subtracted directly rather than dealt as Damage
    /// and is never left below 1, so this path cannot kill; the events report the player's
    /// buff_source.
    /// </summary>
    public void Banish(Enemy enemy)
    {
        banish_count++;

        if (enemy.tier == Enemy.Tier.Boss)
        {
            // Takes 1% of the value health converts to through Stat; an emptied pool is set back
            // to 1.
            enemy.health.SubtractResource((float)(Stat)enemy.health * 0.01f);
            if (enemy.health.IsEmpty())
            {
                enemy.health.SetResource(1);
            }
        }
        else
        {
            if (!enemy.is_dead)
            {
                // Half a unit is added to the tile position, the same offset used for towers and
                // walls, and the path and goal state are reset for the new start.
                enemy.transform.position = (Vector2)map.GetTilesOfType(Map.Tile.Type.Entrance).GetRandom().position + (Vector2.one / 2);
                enemy.pathfinder_info.Refresh();
                enemy.ResetReachGoal();
                enemy.health.SubtractResource((float)(Stat)enemy.health * 0.1f);
                if (enemy.health.IsEmpty())
                {
                    enemy.health.SetResource(1);
                }
            }
            onBanish?.Invoke(enemy);
            onUnitBanish?.Invoke(enemy, GameManager.player.buff_source);
        }
    }

    //PLACE UNIT
    public bool PlaceUnit(Unit unit, Vector2Int position)
    {
        // Fails with no side effects when the tile is off the map, 10 units are already placed,
        // the unit is already placed, a path-only tower targets a non-Path tile, or the map
        // refuses the build.
        if (!map.IsOnMap(position)) return false;
        if (placed_units.Count >= 10)
        {
            return false;
        }

        if (placed_units.Contains(unit))
        {
            return false; 
        }

        if (unit.tower_prefab.is_path_only 
            && map.GetTile(position).type != Map.Tile.Type.Path)
        {
            return false;
        }

        //Check if tile is build or not
        if (map.TryBuildTile(position, unit.tower_prefab.is_pathing_blocked))
        {
            // Towers sit at the tile centre, so tile (3, 4) gives (3.5, 4.5).
            var spawned_tower = unit.GetTower((Vector2)position + Vector2.one / 2);
            spawned_towers.Add(spawned_tower);
            placed_units.Add(unit);
            unit_to_tower.Add(unit, spawned_tower);
            
            // The tower is already in all three collections when the unit is told, so
            // GetIsUnitPlaced returns true inside its handlers.
            unit.TriggerOnTowerSpawned(spawned_tower);

            // A tower placed mid-fight starts active; one placed before the fight waits for
            // BeginFight.
            if (is_fight_active)
            {
                spawned_tower.SetActive(true);
            }

            onUnitPlaced?.Invoke(unit);
            onTowerPlaced?.Invoke(spawned_tower);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Only checks that gold covers wall_cost. BuildWall still uses a stocked wall first if one
    /// exists.
    /// </summary>
    public bool TryBuyWall(Vector2Int position)
    {
        if (GameManager.player.gold < wall_cost)
        {
            return false;
        }
        return BuildWall(position);
    }

    /// <summary>
    /// Uses a stocked wall and fails when none is in stock.
    /// </summary>
    public bool PlaceWall(Vector2Int position)
    {
        if (walls <= 0)
        {
            return false;
        }
        return BuildWall(position);
    }

    public void GainShield(int count)
    {
        shields += count;
    }

    /// <summary>
    /// Charging happens only after the map accepts the wall. Three bought walls cost 1, 2 and 3,
    /// while a stocked wall costs nothing and leaves wall_cost unchanged.
    /// </summary>
    private bool BuildWall(Vector2Int position)
    {
        if (map.TryBuildTile(position, true))
        {
            if (walls > 0)
            {
                walls--;
            }
            else
            {
                GameManager.player.TrySpendGold(wall_cost);
                wall_cost++;
            }

            var new_wall = Instantiate(wall);
            new_wall.transform.position = (Vector2)position + Vector2.one / 2;
            // Stores the centred world position, not the tile index.
            _wall_positions.Add(new_wall.transform.position);

            onWallsChanged?.Invoke(walls);
            onWallPlaced?.Invoke(new_wall.transform.position);

            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-boss with shields left spends one and is banished. Otherwise a non-boss may be
    /// banished by a roll against the player's banish chance. Failing both, a life is lost, the
    /// count drops unless the enemy is Special, and its enemy-layer colliders are disabled and
    /// removed from the lookup.
    /// </summary>
    private void OnEnemyReachGoal(Enemy enemy)
    {
        if (enemy.tier != Enemy.Tier.Boss && shields > 0)
        {
            shields--;
            Banish(enemy);
        }
        else
        {
            var banish_chance = (float)GameManager.player.banish_chance;
            // With float bounds Range returns a float, so a chance of 0.25 banishes about one leak
            // in four.
            if (enemy.tier != Enemy.Tier.Boss && banish_chance > 0 && UnityEngine.Random.Range(0, 1f) < banish_chance)
            {
                Banish(enemy);
            }
            else { 
                GameManager.player.LoseLife(1);
                if (enemy.tier != Enemy.Tier.Special) ChangeEnemyCount(-1);
                foreach (var collider in enemy.GetComponentsInChildren<Collider2D>())
                {
                    if (Utilities.IsInLayerMask(collider, enemy_layer_mask))
                    {
                        collider.enabled = false;
                        collider_gameobject_to_enemies.Remove(collider.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the leak cleanup: Special enemies never change the count, and disabled colliders
    /// keep physics queries from finding the enemy.
    /// </summary>
    private void OnEnemyDie(Enemy enemy, Damage damage)
    {
        if (enemy.tier != Enemy.Tier.Special) ChangeEnemyCount(-1);
        onEnemyDie?.Invoke(enemy);
        foreach(var collider in enemy.GetComponentsInChildren<Collider2D>())
        {
            if (Utilities.IsInLayerMask(collider, enemy_layer_mask))
            {
                collider.enabled = false;
                collider_gameobject_to_enemies.Remove(collider.gameObject);
            }
        }
    }

    /// <summary>
    /// Each new wave adds its enemies to the live count before income and the progress reward are
    /// paid.
    /// </summary>
    private void OnWaveSpawned(Wave wave)
    {
        ChangeEnemyCount(wave.enemy_count);
        //Give income gold
        GameManager.player.EarnIncome();

        //Give bonus gold from percent to next spawn
        var to_spawn_bonus = current_reward;
        if (to_spawn_bonus > 0)
        {
            GameManager.player.AddGold(0, to_spawn_bonus);
        }

        //Get cooldown from unused wave time
        if (wave_manager.percent_to_next_wave > 0)
        {
            foreach (var unit in GameManager.player.unit_list)
            {
                // The refund is the unused share of the wave timer: 0.25 left of a timer of 20
                // refunds 5 to every owned unit's ability.
                unit.ability.RefundFlatCooldown(wave_manager.percent_to_next_wave * wave_manager.wave_timer);
            }
        }
    }

    /// <summary>
    /// Registers each enemy-layer collider once, skipping colliders on other layers and any already
    /// present.
    /// </summary>
    private void OnEnemyPreped(Enemy enemy)
    {
        foreach (var collider in enemy.GetComponentsInChildren<Collider2D>())
        {
            if (!collider_gameobject_to_enemies.ContainsKey(collider.gameObject) 
                && Utilities.IsInLayerMask(collider, enemy_layer_mask))
            {
                collider_gameobject_to_enemies.Add(collider.gameObject, enemy);
            }
        }
    }

    /// <summary>
    /// Called for wave spawns and, through OnEnemyCreated, for extra enemies.
    /// </summary>
    private void OnEnemySpawned(Enemy enemy)
    {
        enemy.onReachGoal += OnEnemyReachGoal;
        enemy.onDie += OnEnemyDie;

        onEnemySpawn?.Invoke(enemy);
    }

    /// <summary>
    /// Each extra enemy raises the count by one, except Special ones.
    /// </summary>
    private void OnEnemyCreated(Enemy enemy)
    {
        OnEnemySpawned(enemy);
        if (enemy.tier != Enemy.Tier.Special) ChangeEnemyCount(1);
    }

    /// <summary>
    /// Ends the fight once the count is zero or below and the last wave has spawned; before the
    /// last wave, reaching zero ends nothing.
    /// </summary>
    private void ChangeEnemyCount(int change)
    {
        enemy_count += change;
        onEnemyCountChange?.Invoke(enemy_count);
        if (enemy_count <= 0 && wave_manager.is_last_wave_spawned)
        {
            EndFight();
        }
    }

    /// <summary>
    /// Uses the lookup first and falls back to BackupGetEnemy for objects never registered or
    /// already removed.
    /// </summary>
    private Enemy _GetEnemy(Collider2D collider)
    {
        return collider_gameobject_to_enemies.ContainsKey(collider.gameObject)
               ? collider_gameobject_to_enemies[collider.gameObject]
               : BackupGetEnemy(collider.gameObject);
    }

    private Enemy _GetEnemy(GameObject go)
    {
        return collider_gameobject_to_enemies.ContainsKey(go)
               ? collider_gameobject_to_enemies[go]
               : BackupGetEnemy(go);
    }

    /// <summary>
    /// Logs the miss, then reads the Enemy component from the object itself, which may be null.
    /// </summary>
    private Enemy BackupGetEnemy(GameObject go)
    {
        Debug.Log("Enemy collider not availiable: " + go.name);
        var enemy = go.GetComponent<Enemy>();
        Debug.Log(enemy + " : " + go);
        return enemy;
    }

    /// <summary>
    /// Guarded because GameManager may already be gone when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (GameManager.has_instance)
            GameManager.player.onLiveLost -= CheckLoss;
    }
    #endregion
}

/// <summary>
/// Pairs a map with its spawn plan; boss is copied from spawns at construction.
/// </summary>
public class FightInfo
{
    public Map map { get; private set; }
    public FightSpawnInfo spawns { get; private set; }
    public Enemy boss { get; private set; }

    public FightInfo(Map map, FightSpawnInfo spawns)
    {
        this.map = map;
        this.spawns = spawns;
        boss = spawns.boss;
    }
}

/*
 * Runs one game from start to win or loss. It swaps content scenes in and out additively behind a
 * transition canvas, builds each encounter's map and enemy waves, and pays rewards between fights.
 * StartGame resets the player, counters, item pool and shop, then starts LoadFightSceneRoutine.
 * Each loaded fight hooks EndFight to its FightManager, and EndFightRoutine pays interest, offers
 * an item, then shows the win panel or loads the next fight. The nested MapPool and
 * EnemyScaleFactor, plus the Shop asset, supply the per-encounter numbers, and the static events
 * let other systems follow the run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameManager : Singleton<GameManager>
{
    [SerializeField] Player _player;
    [SerializeField] Alignments _alignments;

    /// <summary>
    /// One World instance serves as the neutral source for world buffs, exposed publicly only
    /// through its IWorldBuffSource face.
    /// </summary>
    World _world = new World();
    public static IWorldBuffSource world { get => instance._world; }

    public static event System.Action<FightInfo> onEncounterEnd;
    public static event System.Action onEncounterBegin;
    public static event System.Action onGameOver;
    public static event System.Action onLevelChosen;

    [SerializeField] Shop shop_distribution;
    public static Shop shop { get => instance.shop_distribution; }

    [SerializeField] EnemyScaleFactor enemy_scale;

    [SerializeField] TransitionCanvas canvas;

    [SerializeField] MapPool maps;

    [SerializeField] List<Enemy> enemies;
    [SerializeField] List<Enemy> specials;
    [SerializeField] List<Enemy> bosses;
    /// <summary>
    /// Records the boss drawn for each ordinary encounter of the run. GenerateSpawns replays these
    /// bosses and then empties the list on the final encounter.
    /// </summary>
    List<Enemy> used_bosses = new List<Enemy>();

    [SerializeField] UnityEvent onFightLoaded;
    [SerializeField] UnityEvent onGameStart;

    [System.Serializable]
    public class EnemyScaleFactor
    {
        [SerializeField] ScalingStat encounter_health;
        [SerializeField] ScalingStat wave_health;
        [SerializeField] ScalingStat encounter_armor;
        [SerializeField] ScalingStat wave_armor;
        [SerializeField] ScalingStat encounter_speed;
        [SerializeField] ScalingStat wave_speed;

        public float GetHealth(int wave,int encounter)
        {
            return encounter_health.Get( encounter)+wave_health.Get(wave);
        }
        public float GetArmor(int wave, int encounter)
        {
            return encounter_armor.Get(encounter) + wave_armor.Get(wave) ;
        }
        public float GetSpeed(int wave, int encounter)
        {
            return encounter_speed.Get(encounter) + wave_speed.Get(wave) ;
        }

        [System.Serializable]
        private class ScalingStat
        {
            [SerializeField] float _base;
            [SerializeField] float _velocity;
            [SerializeField] float _acceleration;

            public float Get(int count)
            {
                // Quadratic growth in count. With _base 1, _velocity 0.5, _acceleration 0.2 and
                // count 3, the result is 1 + 1.5 + 0.9 = 3.4; count 0 gives just _base.
                return _base + _velocity * count + _acceleration * count*count/2;
            }
        }
    }

    [System.Serializable]
    public class MapPool : ISerializationCallbackReceiver
    {
        [SerializeField] List<MapList> map_list_by_tier;

        /// <summary>
        /// Not serialized, so OnAfterDeserialize rebuilds it; the set always exists after Unity
        /// loads the pool.
        /// </summary>
        HashSet<Map> used_maps;

        public Map GetMap(int tier)
        {
            // Here tier is a count of tiers and is capped at the list size. The chosen list index
            // ends up below it.
            if (tier >= map_list_by_tier.Count)
                tier = map_list_by_tier.Count;
            // # of maps up to tier t:
            // dist(t) = (t^2 + t)/2
            // d goes from 0 to dist(t)-1, random and floor
            int d = Random.Range(0, tier * (tier + 1) / 2);

            // Find the tier that d falls into
            int t = tier;
            // Walks down from the top tier, subtracting each tier's share from d. For tier 3, d
            // runs 0–5: d 0–2 give index 2, d 3–4 give index 1 and d 5 gives index 0. That weights
            // the tiers 3:2:1 toward the highest.
            for (; d > 0; d -= t, t--)
            {
                if (d < t)
                    break;
            }
            // Turns the 1-based tier reached by the walk into a list index.
            t--;

            // Cycle through each tier
            while(true)
            {
                // pick a random start position
                if (map_list_by_tier[t].Count > 0)
                {
                    // A random start offset with wraparound visits each map in the tier exactly
                    // once, in a shifted order.
                    int rand = Random.Range(0, map_list_by_tier[t].Count);
                    // If every map in this tier is already used, control drops to the next lower
                    // tier. Once tier 0 is also exhausted, an exception is thrown.
                    for (int i = 0; i < map_list_by_tier[t].Count; i++)
                    {
                        Map map = map_list_by_tier[t][(i+rand) % map_list_by_tier[t].Count];
                        if (!used_maps.Contains(map))
                        {
                            used_maps.Add(map);
                            return map;
                        }
                    }
                }
                // then iterate
                if(t > 0)
                    t--;
                else
                    throw new System.Exception("No Viable Map");
            }
        }
        public void ClearUsedMaps()
        {
            used_maps = new HashSet<Map>();
        }

        public void OnAfterDeserialize()
        {
            used_maps = new HashSet<Map>();
        }

        public void OnBeforeSerialize()
        {
        }
    }
    /// <summary>
    /// Unity does not serialize nested lists directly, so each tier's maps sit inside this
    /// read-only wrapper.
    /// </summary>
    [System.Serializable]
    public class MapList:IReadOnlyList<Map>
    {
        [SerializeField] List<Map> _list;

        public int Count => _list.Count;

        public Map this[int index] => _list[index];

        public IEnumerator<Map> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    [SerializeField] ItemList item_pool;
    /// <summary>
    /// Serialized template pool of items. StartGame copies it into items, so each run removes items
    /// only from its own copy.
    /// </summary>
    [System.Serializable]
    public class ItemList : IReadOnlyList<Item>
    {
        [SerializeField] List<Item> _list;

        public int Count => _list.Count;

        public Item this[int index] => _list[index];

        public IEnumerator<Item> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The current run's offerable items. Chosen items are removed so they are not offered again.
    /// </summary>
    List<Item> items;

    Player current_player;

    Scene active_scene;

    /// <summary>
    /// Incremented before each fight is built, so it reads 1 during the first fight.
    /// </summary>
    int _encounter_count = 0;
    /// <summary>
    /// The encounter that reaches this number is the boss replay, and finishing it shows the win
    /// panel.
    /// </summary>
    int _final_encounter = 8;
    int income_level = 0;
    /// <summary>
    /// Starts at 3 and rises by one after each fight, up to 9.
    /// </summary>
    int _unit_cap = 3;

    [SerializeField] List<EliteBonus> elite_buffs;

    /// <summary>
    /// Item offers stop once the player holds this many items.
    /// </summary>
    int _item_cap=6;

    public static Player player
    {get{return instance._player;}}

    public static Alignments alignments
    { get { return instance._alignments; } }

    public static int unit_cap { get => instance._unit_cap; }
    public static int encounter_count { get => instance._encounter_count; }

    public static int final_encounter { get => instance._final_encounter; }

    /// <summary>
    /// Both costs are computed on demand from the current shop level and income level.
    /// </summary>
    public static int shop_upgrade_cost { get => instance.ShopUpgradeCost(); }
    public static int income_upgrade_cost { get => instance.IncomeUpgradeCost(); }

    /// <summary>
    /// Set while a scene swap is running; LoadScene and LoadFightSceneRoutine refuse to start while
    /// it is set.
    /// </summary>
    bool is_loading;

    public static void LoadFightScene()
    {
        instance._LoadFightScene();
    }

    public static void LoadGameOverScene()
    {
        // Raised before the loss scene starts loading, so listeners see the run's final state.
        onGameOver?.Invoke();
        instance.LoadScene("LossScene");
    }

    public static float GetEnemyHealthScale(int wave)
    {
        // Uses encounter_count - 1, so the first encounter evaluates the encounter curves at 0 and
        // only the wave curve grows within it.
        return instance.enemy_scale.GetHealth(wave, instance._encounter_count - 1);
    }
    public static float GetEnemySpeedScale(int wave)
    {
        return instance.enemy_scale.GetSpeed(wave, instance._encounter_count - 1);
    }
    public static float GetEnemyArmorScale(int wave)
    {
        return instance.enemy_scale.GetArmor(wave, instance._encounter_count - 1);
    }

    public void _LoadFightScene()
    {
        StartCoroutine(LoadFightSceneRoutine());
    }

    public void LoadTitleScene()
    {
        StartCoroutine(LoadSceneRoutine("TitleScreen"));
    }

    public void LoadStatsScene()
    {
        StartCoroutine(LoadSceneRoutine("Stats"));
    }

    public void StartGame()
    {
        Time.timeScale = 1;
        // Each loop walks a ToList snapshot, so the player's own collections are not being
        // enumerated while items and units are removed.
        foreach (Item item in _player.items.ToList()) _player.RemoveItem(item);
        foreach (Unit unit in _player.unit_list.ToList()) _player.RemoveUnit(unit);
        // The old Player component is replaced by a fresh one. GameManager.player returns the new
        // component from here on.
        Destroy(_player);
        _player = gameObject.AddComponent<Player>();
        _encounter_count = 0;
        used_bosses.Clear();
        income_level = 0;
        items = new List<Item>(item_pool);
        _unit_cap = 3;
        ResetUnits();
        // The coroutine runs only up to its one-second wait here. The map reset and onGameStart
        // below therefore happen before the fight scene loads.
        _LoadFightScene();
        maps.ClearUsedMaps();
        onGameStart?.Invoke();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            StartGame();
        }
    }

    public void RemoveItemFromPool(Item item)
    {
        items.Remove(item);
    }

    public bool TryUpgradeShop()
    {
        // Gold is spent only when the shop is below its top level. The level rises only if
        // TrySpendGold succeeds.
        if (!shop.is_max && player.TrySpendGold(shop_upgrade_cost))
        {
            shop_distribution.AddLevel();
            return true;
        }
        return false;
    }
    public bool TryUpgradeIncome()
    {
        if (player.TrySpendGold(income_upgrade_cost))
        {
            player.income.ApplyModifier(new Modifier(0.5f,0));
            // Raising income_level moves the next income cost up by 3.
            income_level++;
            return true;
        }
        return false;
    }

    int ShopUpgradeCost()
    {
        return ShopUpgradeCost(shop.current_level);
    }
    /// <summary>
    /// Each level adds 2 + 2·level to the previous level's cost. Level 0 costs 2, level 1 costs 6
    /// and level 2 costs 12, which equals (level+1)(level+2).
    /// </summary>
    int ShopUpgradeCost(int level)
    {
        if(level <= 0)
        {
            return 2;
        }
        return 2 + 2 * level+ ShopUpgradeCost(level -1);
    }
    int IncomeUpgradeCost()
    {
        return IncomeUpgradeCost(income_level);
    }
    int IncomeUpgradeCost(int level)
    {
        // Linear cost: 3, 6, 9 for levels 0, 1, 2.
        return 3 + level * 3;
    }
    void ResetUnits()
    {
        // Each unit template is cleared and then copied with Instantiate. The shop gets only the
        // copies, and the shop level is reset after.
        List<Unit> copies = new List<Unit>();
        foreach (Unit unit in UnitList.units)
        {
            unit.ClearUnit();

            copies.Add(Instantiate(unit));
        }
        shop_distribution.SetUnits(copies);
        shop_distribution.ResetLevel();
    }

    void LoadScene(string scene,System.Action on_complete = null)
    {
        // Only one scene load may run at a time. Otherwise this plays the animated load with the
        // transition canvas.
        if (is_loading)
        {
            throw new System.Exception(scene + " Cannot be loaded. Scene already loading.");
        }
        StartCoroutine(LoadSceneRoutineWithAnim(scene, on_complete));
    }

    IEnumerator LoadFightSceneRoutine()
    {
        if (is_loading)
        {
            // The throw happens when the coroutine is first stepped, that is, when it is started
            // or yielded into.
            throw new System.Exception("FightScene Cannot be loaded. Scene already loading.");
        }
        is_loading = true;

        canvas.Load();
        yield return new WaitForSeconds(1);

        yield return LoadSceneRoutine("FightScene");
        yield return null;
        // Incremented before the map and spawns are built, so both see the new encounter number.
        // The map tier requested is that number plus 1.
        _encounter_count++;
        Singleton<FightManager>.instance.SetFightInfo(new FightInfo(
            maps.GetMap(encounter_count + 1),
            GenerateSpawns()
            ));
        // Subscribes to the FightManager of the freshly loaded scene, so EndFight runs when that
        // fight completes.
        Singleton<FightManager>.instance.onFightCompleted += EndFight;
        maps.ClearUsedMaps();

        onFightLoaded?.Invoke();

        yield return null;
        yield return null;

        player.ResetLastEncounterTracker();
        canvas.Close();

        is_loading = false;

        // Fires last, after is_loading is cleared and the canvas is closing.
        onEncounterBegin?.Invoke();
       
    }

    IEnumerator LoadSceneRoutine(string scene,System.Action on_complete=null)
    {
        is_loading = true;

        Debug.Log("Loading " + scene);
        // Only the current content scene is unloaded and the next one is loaded additively, so the
        // scene holding this manager stays loaded. The new scene is made active and stored for the
        // next swap.
        var async = SceneManager.UnloadSceneAsync(active_scene);
        yield return async;

        async = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        yield return async;
        active_scene = SceneManager.GetSceneByName(scene);
        SceneManager.SetActiveScene(active_scene);

        on_complete?.Invoke();

        is_loading = false;
    }

    IEnumerator LoadSceneRoutineWithAnim(string scene, System.Action on_complete = null)
    {
        is_loading = true;

        Debug.Log("Loading " + scene);

        // Same swap as LoadSceneRoutine, but the canvas covers the screen and there is a
        // one-second wait before unloading.
        canvas.Load();
        yield return new WaitForSeconds(1);

        var async = SceneManager.UnloadSceneAsync(active_scene);
        yield return async;

        async = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        yield return async;
        active_scene = SceneManager.GetSceneByName(scene);
        SceneManager.SetActiveScene(active_scene);

        canvas.Close();

        on_complete?.Invoke();

        is_loading = false;
    }

    protected override void OnAwake()
    {
        Application.targetFrameRate = 240;
    }

    void EndFight(FightInfo info)
    {
        // EndFightRoutine runs synchronously up to its first yield. The unit cap and gold reward
        // are therefore applied before onEncounterEnd listeners run.
        StartCoroutine(EndFightRoutine());
        
        onEncounterEnd?.Invoke(info);
    }

    private FightSpawnInfo GenerateSpawns()
    {
        List<Wave> waves = new List<Wave>();

        List<EliteBonus> buffs;

        int expected_wave_count;
        float p_special;

        // Final encounter of a cycle replays every boss used so far
        if (encounter_count % final_encounter == 0)
        {
            // With final_encounter 8, encounters 1–7 each record one boss. The eighth fight is
            // then one single-boss wave per recorded boss, with no main boss.
            for (int b = 0; b < used_bosses.Count; b++)
            {
                List<EnemyGroup> boss_wave = new List<EnemyGroup>();
                boss_wave.Add(new EnemyGroup(used_bosses[b]));
                waves.Add(new Wave(boss_wave, Wave.Attribute.Boss));
            }
            used_bosses.Clear();
            return new FightSpawnInfo(waves, null);
        }

        // Determine Wave Count
        expected_wave_count = 5 + encounter_count;
        // For example, encounter 3 gives 8 waves and a 0.04 chance of a special enemy in each wave
        // from the third wave on.
        p_special = (_encounter_count - 1) * 0.02f;


        // Last wave is always a boss wave
        Enemy boss = Utilities.GetRandom(bosses);

       
        // Recorded so the final encounter can replay it.
        used_bosses.Add(boss);

        // Attach wave buffs
        buffs = new List<EliteBonus>();
        // buffs grows across the waves, and each ordinary wave gets a ToArray snapshot of it.
        // Waves 0–3 carry no buff, waves 4–8 carry one and waves 9–13 carry two, while the boss
        // wave carries none.
        for (int w = 0; w < expected_wave_count; w++)
        {
            
            List<EnemyGroup> wave = new List<EnemyGroup>();

            //Chance to add special enemy
            if (w > 1 && Random.Range(0f, 1f) < p_special)
            {
                wave.Add(new EnemyGroup(Utilities.GetRandom(specials)));
            }

            // Attach elite bonus
            if (w % 5 == 4)
            {
                buffs.Add(Utilities.GetRandom(elite_buffs));
            }

            // Select Enemies
            Enemy enemy;

            // Place Boss
            if (expected_wave_count - 1 == w)
            {
                enemy = boss;
            }
            else
            {
                enemy = Utilities.GetRandom(enemies);
            }

            // Add group
            int enemies_to_spawn = Random.Range(enemy.min_count, enemy.max_count + 1);
            // The int Random.Range excludes its upper bound, hence max_count + 1 so that max_count
            // can be rolled.
            for (int k = 0; k < enemies_to_spawn; k++)
            {
                wave.Add(new EnemyGroup(enemy));
            }

            // Add wave to wave list
            if (expected_wave_count - 1 == w)
            {
                waves.Add(new Wave(wave, Wave.Attribute.Boss));
            }
            else
            {
                waves.Add(new Wave(wave, Wave.Attribute.None, buffs.ToArray()));
            }

        }

        // Ordinary encounters report their boss, while the replay branch reports null.
        return new FightSpawnInfo(waves, boss);
    }

    IEnumerator EndFightRoutine()
    {
        // Increase Unit Cap
        if(_unit_cap<9)
            _unit_cap++;

        int interest = 0;
        // Without a Treasurer, silver is the tenths digit of income: an income of 2.5 gives 5
        // silver and no extra gold.
        int silver_interest = (int)((float)player.income % 1 * 10);

        //Treasurer Buff - interest on up to 50 gold, one per 10
        if (player.unit_list.FirstOrDefault((a) => a.name == "Treasurer") != null)
        {
            // A Treasurer, found by unit name, replaces that silver. Gold up to 50 becomes one
            // gold per 10 plus the remainder as silver, so 37 gold yields 3 gold and 7 silver.
            silver_interest = Mathf.Min(50, player.gold);
            while (silver_interest >= 10)
            {
                silver_interest -= 10;
                interest++;
            }
        }
        player.AddGold(interest, silver_interest);

        // Refresh Maps
        if (_encounter_count % 5 == 0)
        {
            maps.ClearUsedMaps();
        }

        // Offer items
        if (items.Count > 0 && player.items.Count < _item_cap)
        {
            Utilities.Shuffle(items);
            // The modulo repeats items when fewer than three remain: with two items the offer is
            // item 0, item 1, item 0.
            canvas.DisplayShop(items[0 % items.Count], items[1 % items.Count], items[2 % items.Count]);
            // Polls once per frame until the canvas reports a choice.
            while (canvas.chosen_item == null)
            {
                yield return null;
            }
            player.AddItem(canvas.chosen_item);
            items.Remove(canvas.chosen_item);

            if (canvas.chosen_item.has_target && player.unit_list.Count > 0)
            {
                // Targetable items also wait until the canvas clears targeting_item, but only when
                // the player has at least one unit.
                canvas.DisplayItemUnitSelection(canvas.chosen_item);
                while (canvas.targeting_item != null)
                {
                    yield return null;
                }
            }
        }

        // Win or load next fight
        if (encounter_count == final_encounter)
        {
            canvas.DisplayWinPanel();
        }
        else
        {
            // The nested routine builds the whole next fight before this closes the canvas.
            yield return LoadFightSceneRoutine();
            canvas.Close();
        }
    }

    private void Start()
    {
        // If only this manager's scene is loaded, it is a fresh launch and the title screen is
        // loaded. Otherwise an already open content scene is adopted as active, and fight or shop
        // scenes also get fresh unit copies.
        if(SceneManager.sceneCount == 1)
            StartCoroutine(LoadStarterScenes());
        else
        {
            for(int i=0; i < SceneManager.sceneCount; i++)
            {
                if(SceneManager.GetSceneAt(i).name=="FightScene" || SceneManager.GetSceneAt(i).name=="ShopScene")
                {
                    SceneManager.SetActiveScene(SceneManager.GetSceneAt(i));
                    active_scene = SceneManager.GetActiveScene();
                    ResetUnits();
                }
                else if(SceneManager.GetSceneAt(i).name == "TitleScreen")
                {
                    SceneManager.SetActiveScene(SceneManager.GetSceneAt(i));
                    active_scene = SceneManager.GetActiveScene();
                }
            }
        }
    }

    IEnumerator LoadStarterScenes()
    {
        // An additive LoadScene completes on the next frame, so the scene is set active only after
        // one yield.
        SceneManager.LoadScene("TitleScreen", LoadSceneMode.Additive);
        yield return null;
        
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("TitleScreen"));
        active_scene = SceneManager.GetActiveScene();
    }
}

/// <summary>
/// Neutral source for buffs and damage applied by the world: zero strength and crit damage, buff
/// duration 1, no unit and the origin as position. Kill credit and damage notes do nothing.
/// </summary>
class World : IWorldBuffSource, IEnemyBuffSource, IDamageSource, IUnitBuffSource
{
    public Stat strength => new Stat(0);

    public Stat buff_duration => new Stat(1);

    public Color color { get => Color.black; }

    public int ApplyBuff(Enemy enemy, EnemyBuffController buff)
    {
        return buff.Apply(enemy, this);
    }

    public void GiveKillCredit(Enemy killed)
    {
    }

    public Unit unit { get => null; }

    public Vector2 position { get => Vector2.zero; }

    public Damage.SourceType damage_source_type => Damage.SourceType.Player;

    public DamageModifier damage_modifier => new DamageModifier();

    public Stat crit_damage => new Stat(0);

    public void NoteDamageDealt(Damage damage)
    {
        
    }
}

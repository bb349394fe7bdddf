// The jobs of issue 4, one short test each: the host's scenes, content and commands driven in
// process as a player would (GameHost.Game.Boot + Game.Run), asserting on what `show` prints or on
// what the game holds. The engine's state is static, so the tests never run in parallel (Session.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GameHost;
using UnityEngine;
using Xunit;

public class JobTests : Session
{
    /// <summary>After a fight: takes an item (one that wants a unit only if there is one, and gives
    /// it to the first) and waits for the next fight.</summary>
    static void TakeAnItem()
    {
        if (Text("ItemChoice/Heading") == null) return;
        for (int i = 1; i <= 3; i++)
        {
            if (player.unit_list.Count == 0 && Text("Description/title", Run($"hover Item{i}", "show")) == "RangerBadge") continue;
            Run($"click Item{i}", "wait 0.1");
            if (Text("ChooseUnit/Heading") != null) Run("click Unit1");
            Run("wait 3");
            return;
        }
    }

    [Fact] // 1
    public void Launch_shows_the_title_screen_with_its_version()
    {
        Boot();
        string show = Show();
        Assert.Equal(new[] { "Start", "Stats", "Quit" }, new[] { "Start", "Stats", "Quit" }.Select(b => Text(b, show)));
        Assert.Equal("v" + Application.version, Text("Version", show));
        NoExceptions();
    }

    [Fact] // 2
    public void Start_begins_a_run_and_R_restarts_it()
    {
        StartRun();
        string show = Show();
        Assert.Equal("Start Fight", Text("NextWave", show));
        Assert.Equal("Lives 20", Text("Lives", show));
        Assert.Equal("3", Text("Gold/gold", show));
        Assert.Contains("board:", show);
        Assert.Equal(1, GameManager.encounter_count);

        Run("key G");
        Buy("Archer");
        Run("key R", "wait 2");
        show = Show();
        Assert.Equal("3", Text("Gold/gold", show));
        Assert.Equal("Units: 0/3", Text("UnitCount/Units", show));
        Assert.Empty(player.unit_list);
        Assert.Equal(1, GameManager.encounter_count);
        Assert.False(fight.is_fight_started);
        NoExceptions();
    }

    [Fact] // 3
    public void Shop_buys_and_ranks_up_units_rerolls_upgrades_and_caps_units()
    {
        StartRun();
        Run("key G");
        int gold = Gold();
        // A unit costs its tier in gold; buying it again adds xp, the third copy ranks it up.
        Buy("Archer");
        Assert.Equal(gold - 1, Gold());
        Assert.Equal("Units: 1/3", Text("UnitCount/Units"));
        Assert.Equal("Lv. 1", Text("Unit/level_label"));
        Buy("Archer");
        Buy("Archer");
        Assert.Equal((3, 2), (Owned("Archer").xp, Owned("Archer").rank));
        Assert.Equal("Lv. 2", Text("Unit/level_label"));
        Assert.Single(player.unit_list);

        gold = Gold();
        Run("click Reroll");
        Assert.Equal(gold - 2, Gold());
        // Shop upgrades cost 2, 6, 12 and shift the odds; income upgrades 3, 6, 9, +0.5 each.
        Assert.Equal("70%", Text("Odds/tier1"));
        foreach (var (button, cost) in new[] { ("UpgradeShop", 2), ("UpgradeShop", 6), ("UpgradeShop", 12), ("UpgradeIncome", 3), ("UpgradeIncome", 6), ("UpgradeIncome", 9) })
        {
            gold = Gold();
            Run("click " + button);
            Assert.Equal(gold - cost, Gold());
        }
        string show = Show();
        Assert.Equal("20%", Text("Odds/tier1", show));
        Assert.Equal("20G", Text("UpgradeShop/Cost", show));
        Assert.Equal("+2.5G", Text("Income", show));
        Assert.Equal("12G", Text("UpgradeIncome/Cost", show));
        // The unit cap, 3 at first, refuses a fourth unit; it grows by one after a fight.
        Buy("Zapper");
        Buy("Pulsar");
        Assert.Equal("Units: 3/3", Text("UnitCount/Units"));
        string card = Enumerable.Range(1, 5).Select(i => $"Card{i}")
            .First(c => Text(c + "/tower_name") is string n && player.unit_list.All(u => u.name != n));
        gold = Gold();
        Run("click " + card);
        Assert.Equal(gold, Gold());
        Assert.Equal(3, player.unit_list.Count);
        Run("key Space", "key K");
        Assert.Equal(4, GameManager.unit_cap);
        NoExceptions();
    }

    [Fact] // 4
    public void Unit_is_placed_where_the_map_allows_sold_by_right_click_and_walls_are_bought()
    {
        StartRun();
        Run("key G");
        Buy("Archer");
        Unit archer = Owned("Archer");
        // Crossing: (3,3) is blocked; (6,3) is on the only route from the left entrance.
        Run("click Archer", "press 3.5 3.5", "press 6.5 3.5");
        Assert.False(fight.GetIsUnitPlaced(archer));
        Run("press 5.5 2.5");
        string show = Show();
        Assert.Contains("towers: Archer at 5,2", show);
        Assert.Equal("Archer  [disabled]", Text("Unit/tower_name", show));
        // A right click on its button sells it: the tower goes, 70% of its cost comes back.
        int gold = Gold();
        Run("rclick Archer");
        Assert.Empty(player.unit_list);
        Assert.Empty(fight.towers);
        Assert.Equal(gold + 1, Gold());
        // Walls: the first costs 1 gold, the next 2; a blocked tile takes none.
        Run("click Walls", "press 5.5 2.5");
        Assert.Equal(gold, Gold());
        Assert.Contains("  2 .....W-.....", Show());
        Assert.Equal("2G", Text("Walls/Count"));
        Run("click Walls", "press 3.5 3.5");
        Assert.Single(fight.wall_positions);
        Assert.Equal(gold, Gold());
        NoExceptions();
    }

    [Fact] // 5
    public void Fight_sends_waves_from_the_entrances_along_the_path_pays_for_them_and_ends_after_the_last()
    {
        StartRun(7); // the Ogre's fight: with no towers every enemy walks into the goal
        IMapInfo map = fight.map;
        var entrances = map.GetTilesOfType(Map.Tile.Type.Entrance).Select(t => (Vector2)t.position + Vector2.one / 2).ToList();
        var spawns = new List<(Enemy enemy, Vector2 at)>();
        fight.onEnemySpawn += e => spawns.Add((e, e.transform.position));

        string show = Run("click NextWave", "wait 0.1", "show");
        Assert.Equal("Wave 1/6", Text("Status/Wave", show));
        Assert.Equal(("4", "0"), (Text("Gold/gold", show), Text("Gold/silver", show))); // income 1; on time: no silver
        // A wave sent early pays silver for the time left: 5 for a whole wave timer.
        show = Run("wait 1", "click NextWave", "wait 0.1", "show");
        Assert.Equal("Wave 2/6", Text("Status/Wave", show));
        Assert.Equal("5", Text("Gold/gold", show));
        Assert.InRange(int.Parse(Text("Gold/silver", show)), 4, 5);
        // Every enemy walks the path tiles, ever closer to the goal, and takes a life there.
        var distance = new Dictionary<Enemy, int>();
        var strays = new List<string>();
        for (int step = 0; step < 800 && fight.is_fight_active; step++)
        {
            if (step % 8 == 0 && !fight.is_last_wave_spawned) Run("click NextWave");
            Run("wait 0.25");
            foreach (Enemy e in spawns.Select(s => s.enemy).Where(e => e != null && e.is_active && map.IsOnMap((Vector2)e.transform.position)))
            {
                Map.Tile tile = map.GetTile((Vector2)e.transform.position);
                if (!tile.is_path || (distance.TryGetValue(e, out int last) && map.GetDistance(tile) > last)) strays.Add($"{e.info.name} at {tile.position}");
                distance[e] = map.GetDistance(tile);
            }
        }
        Assert.Empty(strays);
        Assert.All(spawns, s => Assert.Contains(entrances, c => Vector2.Distance(c, s.at) < 1.01f));
        Assert.True(entrances.All(c => spawns.Any(s => Vector2.Distance(c, s.at) < 1.01f)), "waves come from both entrances");

        Assert.False(fight.is_fight_active, "the fight ends once the last wave is gone");
        show = Show();
        Assert.Equal($"Lives {20 - spawns.Count}", Text("Lives", show));
        Assert.Equal("0 Enemies Remaining", Text("Status/Enemies", show));
        Assert.Equal("Choose an item", Text("ItemChoice/Heading", show));
        NoExceptions();
    }

    [Fact] // 5: every tower type
    public void Every_tower_type_attacks_and_kills()
    {
        StartRun(3);
        Run("key Space");
        fight.GainShield(1000); // a walker at the goal is sent back instead of taking a life
        Enemy grunt = Game.content.enemies.First(e => e.info.name == "Grunt");
        Unit Make(string name)
        {
            Unit unit = UnityEngine.Object.Instantiate(Game.content.units.First(u => u.name == name));
            unit.IncrementUnit(1);
            return unit;
        }
        // The Mystic (EnchanterTower) stays beside the test cell and speeds up every tower there.
        Assert.True(fight.PlaceUnit(Make("Mystic"), new Vector2Int(8, 4)));
        // Each other unit's tower in turn on (7,4), by the path's bend (a path-only one on the path
        // beside it, (6,4)), grunts walking by until it
        // has damaged and killed (the Witch's BuffTower: slowed) or 15 s have passed. A wall never
        // attacks. The Centurion goes last: a sold CenturianTower broke later placements (gaps.md M2).
        var failed = new List<string>();
        foreach (string name in Game.content.units.Select(u => u.name).Where(n => n != "Mystic").OrderBy(n => n == "Centurion"))
        {
            Unit unit = Make(name);
            Assert.True(fight.PlaceUnit(unit, new Vector2Int(unit.tower_prefab.is_path_only ? 6 : 7, 4)), $"{name} placed");
            Tower tower = fight.GetTowerIfSpawned(unit);
            if (!(unit.attack_speed.value > unit.attack_speed.base_value)) failed.Add($"the Mystic did not speed up {name}");
            var walkers = new List<Enemy>();
            fight.onEnemySpawn += walkers.Add;
            bool slowed = false;
            bool Done() => tower is BuffTower ? slowed : unit.tracker.damage.value > 0f && unit.tracker.kills.value > 0;
            for (int i = 0; i < 30 && !(tower is WallTower && i == 4) && !Done(); i++)
            {
                if (i % 2 == 0) fight.SpawnEnemy(grunt, new Vector2(6.5f, 2.5f));
                Run("wait 0.5");
                slowed |= walkers.Any(e => e != null && e.is_active && e.speed.value < e.speed.base_value - 1e-4f);
            }
            fight.onEnemySpawn -= walkers.Add;
            if (!(tower is WallTower) && !Done())
                failed.Add($"{name} ({tower.GetType().Name}): damage {unit.tracker.damage.value}, kills {unit.tracker.kills.value}{(tower is BuffTower ? ", slowed none" : "")}");
            fight.RemoveTower(unit);
        }
        Assert.True(failed.Count == 0, string.Join("; ", failed) + (fight.is_fight_active ? "" : " (the fight was over)"));
    }

    [Fact] // 6
    public void Abilities_are_cast_from_their_button_targeted_on_the_map_cool_down_and_auto_cast()
    {
        StartRun();
        Run("key G");
        Buy("Archer");
        Buy("Zapper");
        Run("click Archer", "press 5.5 2.5", "click Zapper", "press 7.5 3.5", "key Space", "wait 1");
        IAbility volley = Owned("Archer").ability, thunderclap = Owned("Zapper").ability;
        int volleys = 0, claps = 0;
        volley.onAbilityUsed += () => volleys++;
        thunderclap.onAbilityUsed += () => claps++;
        // Archer's Volley is cast by its button, then cools down (8 s) with the button disabled.
        Run("click Archer/Ability");
        Assert.Equal(1, volleys);
        Assert.Equal("Archer  [disabled]", Text("Ability/text"));
        Run("click Archer/Ability", "wait 7");
        Assert.Equal(1, volleys);
        Assert.True(volley.is_on_cooldown);
        Run("wait 1.5");
        Assert.False(volley.is_on_cooldown);
        Assert.Equal("Archer", Text("Ability/text"));
        // Zapper's Thunderclap waits for a point on the map.
        Run("click Zapper/Ability");
        Assert.Equal(0, claps);
        Run("press 6.5 3.5");
        Assert.Equal(1, claps);
        Assert.True(thunderclap.is_on_cooldown);
        // A right click on the ability button sets it to auto-cast: it casts whenever it is ready
        // and an enemy is in range.
        Run("rclick Archer/Ability");
        Assert.Equal(CastMode.Auto, volley.mode);
        Run("wait 45");
        Assert.True(volleys >= 3, $"auto-cast volleys: {volleys - 1}");
        NoExceptions();
    }

    [Fact] // 7
    public void Alignment_bonus_switches_on_and_off_as_units_are_bought_and_sold()
    {
        StartRun();
        Run("key G");
        Buy("Zapper");                         // Mage
        Unit zapper = Owned("Zapper");
        Assert.Equal((8f, "1", 0), (zapper.strength.value, Text("Alignment/count"), player.bonus_count));
        Buy("Pulsar");                         // Mage and Wither: Mage 2 gives Mages +25% strength
        Assert.Equal((10f, "2", 1), (zapper.strength.value, Text("Alignment/count"), player.bonus_count));
        Assert.Equal(7.5f, Owned("Pulsar").strength.value, 3);
        Run("rclick Pulsar");
        Assert.Equal((8f, "1", 0), (zapper.strength.value, Text("Alignment/count"), player.bonus_count));
        NoExceptions();
    }

    [Fact] // 8
    public void Item_is_chosen_after_a_fight_given_to_a_unit_and_sold_from_the_inventory()
    {
        StartRun();
        Run("key G");
        Buy("Zapper");
        Unit zapper = Owned("Zapper");
        // Three items are offered after a fight: take others until the Ranger Badge is offered.
        string badge = null;
        for (int fights = 1; badge == null && fights <= 3; fights++)
        {
            Run("key Space", "key K", "wait 0.5");
            var offered = Enumerable.Range(1, 3).Select(i => Text("Description/title", Run($"hover Item{i}", "show"))).ToList();
            Assert.Equal(3, offered.Distinct().Count());
            if (offered.Contains("RangerBadge")) badge = $"Item{offered.IndexOf("RangerBadge") + 1}";
            else
            {
                Run("click Item1", "wait 3");
                Assert.Equal(offered[0], player.items.Last().name);
            }
        }
        Assert.True(badge != null, "the Ranger Badge is offered");
        int held = player.items.Count;
        Run("click " + badge, "wait 0.1");
        Assert.Equal("Choose a unit for the item", Text("ChooseUnit/Heading"));
        Assert.Equal("Zapper", Text("Unit1/tower_name"));
        Run("click Unit1", "wait 3");
        Assert.Equal("RangerBadge", player.items.Last().name);
        Assert.Equal(4f, zapper.range.value, 3);
        Assert.Contains(Alignment.Type.Ranger, zapper.alignments.alignments);
        // In the next fight the items are in the inventory; a click sells one and its buff goes.
        string sold = $"Inventory/Item#{held + 1}";
        Assert.Equal("RangerBadge", Text("Description/title", Run("hover " + sold, "show")));
        Run("click " + sold);
        Assert.Equal(held, player.items.Count);
        Assert.DoesNotContain(player.items, i => i.name == "RangerBadge");
        Assert.Equal(3f, zapper.range.value, 3);
        Assert.DoesNotContain(Alignment.Type.Ranger, zapper.alignments.alignments);
        Assert.Null(Game.Find(sold));
        NoExceptions();
    }

    [Fact] // 9
    public void Elite_wave_enemies_carry_their_bonus_and_the_boss_wave_brings_the_hatching_Spider_Queen()
    {
        StartRun(517); // the fifth wave is elite (a shield each), the sixth the Spider Queen's
        Assert.Equal("Elite Shield | A plain walker.", Text("Description/text", Run("hover Wave#5", "show")));
        Assert.Equal("Spider Queen", Text("Wave/boss"));
        var spawns = new List<(int wave, Enemy enemy, Vector2 at)>();
        int waves = 0;
        UnityEngine.Object.FindObjectOfType<WaveManager>().onWaveSpawned += w => waves++;
        fight.onEnemySpawn += e => spawns.Add((waves, e, e.transform.position));
        Run("key Space");
        for (int i = 0; i < 6; i++) Run("wait 3", "click NextWave");
        Assert.Equal(6, waves);
        Assert.NotEmpty(spawns.Where(x => x.wave == 5));
        Assert.All(spawns.Where(x => x.wave == 5), x => Assert.Equal(1, x.enemy.shields));
        Assert.All(spawns.Where(x => x.wave < 5), x => Assert.Equal(0, x.enemy.shields));
        // The boss crawls to path tiles at least 5 steps from the goal and hatches spiderlings
        // there, three at a time, each costing it 5% of its health.
        var queen = spawns.Single(x => x.enemy.tier == Enemy.Tier.Boss);
        Assert.Equal((6, "Spider Queen"), (queen.wave, queen.enemy.info.name));
        Run("wait 4");
        var spiderlings = spawns.Where(x => x.enemy.info.name == "Spiderling").ToList();
        Assert.True(spiderlings.Count >= 3 && spiderlings.Count % 3 == 0, $"{spiderlings.Count} spiderlings");
        Assert.Equal(queen.enemy.health.max * (1f - 0.05f * spiderlings.Count), (float)queen.enemy.health.value, 1);
        Assert.All(spiderlings, x => Assert.True(fight.map.GetDistance(fight.map.GetTile(x.at)) >= 5));
        NoExceptions();
    }

    [Fact] // 9
    public void Special_enemies_sit_on_a_tile_cross_the_map_for_gold_and_weaken_a_tower()
    {
        StartRun();
        Run("key G");
        Buy("Bulwark");                        // a wall: it never shoots the vulture down
        Unit bulwark = Owned("Bulwark");
        Run("click Bulwark", "press 8.5 3.5", "key Space", "wait 0.5");
        var spawned = new List<Enemy>();
        fight.onEnemySpawn += spawned.Add;
        foreach (string name in new[] { "Beacon", "Shadow", "Vulture" })
            fight.SpawnEnemy(Game.content.specials.Single(e => e.info.name == name));
        Enemy beacon = spawned[0], shadow = spawned[1], vulture = spawned[2];
        float speed = bulwark.attack_speed.value;
        Run("wait 0.1");
        Vector2 beacon_at = beacon.transform.position, shadow_from = shadow.transform.position;
        Run("wait 4");
        // The Beacon takes an open tile for itself and stays there.
        Map.Tile tile = fight.map.GetTile(beacon_at);
        Assert.Equal((Map.Tile.Type.Open, true), (tile.type, tile.is_built));
        Assert.Equal((Vector2)tile.position + Vector2.one / 2, (Vector2)beacon.transform.position);
        // The Shadow comes from off the map, drifts across it and pays 2 gold when killed.
        Assert.False(fight.map.IsOnMap(shadow_from));
        Assert.True(Vector2.Distance(shadow_from, shadow.transform.position) > 2f);
        int gold = player.gold;
        new Damage(player.buff_source, shadow, 1000f, Damage.Type.True).DealDamage();
        Assert.Equal(gold + 2, player.gold);
        // The Vulture flies to the tower and slows its attacks by 25% until it is killed.
        var tower = new Vector2(8.5f, 3.5f);
        for (int i = 0; i < 20 && Vector2.Distance(vulture.transform.position, tower) > 0.1f; i++) Run("wait 0.5");
        Assert.True(Vector2.Distance(vulture.transform.position, tower) < 0.5f);
        Assert.Equal(speed * 0.75f, bulwark.attack_speed.value, 3);
        new Damage(player.buff_source, vulture, 1000f, Damage.Type.True).DealDamage();
        Assert.Equal(speed, bulwark.attack_speed.value, 3);
        NoExceptions();
    }

    [Fact] // 9 and 10
    public void Boss_rush_brings_back_every_boss_and_winning_it_shows_the_win_panel()
    {
        StartRun();
        Buy("Archer");
        var bosses = new List<string>();
        while (GameManager.encounter_count < GameManager.final_encounter)
        {
            Assert.True(bosses.Count < 7, "the boss rush comes after seven fights");
            bosses.Add(fight.fight_info.boss.info.name);
            Run("key Space", "key K", "wait 0.5");
            TakeAnItem();
            Run("wait 3");
            Assert.Equal(bosses.Count + 1, GameManager.encounter_count);
        }
        // The final encounter: one boss wave for each boss met so far, in order.
        string show = Show();
        Assert.Equal(bosses, Texts("Wave/boss", show));
        Assert.All(fight.fight_info.spawns.waves_to_spawn, w => Assert.Equal(Wave.Attribute.Boss, w.attribute));
        Assert.Null(Text("Win/Heading", show));
        // Winning it: the win panel, with Continue and Menu.
        show = Run("key Space", "key K", "wait 1", "show");
        Assert.Equal(("Victory", "Continue", "Menu"), (Text("Win/Heading", show), Text("Continue", show), Text("Menu", show)));
        NoExceptions();
    }

    [Fact] // 10 and 11
    public void Lost_run_shows_its_stats_and_is_saved_to_the_history_with_each_stage()
    {
        StartRun(7); // no towers: every enemy takes a life; 17 in the first fight, the rest in the second
        var lost = new List<int>();
        int lives = 20;
        for (int step = 0; step < 2000 && Text("Heading") != "Defeat"; step++)
        {
            if (Text("ItemChoice/Heading") != null)
            {
                lost.Add(lives - player.lives);
                lives = player.lives;
                TakeAnItem();
            }
            else if (Singleton<FightManager>.has_instance && fight.fight_info != null && !fight.is_fight_started) Run("key Space");
            else if (Singleton<FightManager>.has_instance && fight.is_fight_active && !fight.is_last_wave_spawned && step % 4 == 0) Run("click NextWave");
            Run("wait 0.5");
        }
        lost.Add(lives);
        Assert.Equal(2, lost.Count);
        // The loss screen and the run's stats.
        string show = Show();
        Assert.Equal("Defeat", Text("Heading", show));
        Assert.Equal(("Stages Completed", "1"), (Text("StageCount/label", show), Text("StageCount/value", show)));
        Assert.Equal(("20", "0"), (Text("LivesCount/value", show), Text("EnemyCount/value", show)));
        Assert.Equal("Play again", Text("PlayAgain", show));
        // The run is saved, and listed on the Stats screen in a later session.
        string[] saved = Directory.GetFiles(Path.Combine(data, "save", "Replays"), "*.rep");
        Assert.Single(saved);
        // A corrupt file and one that holds no run, newer than it, are passed over.
        File.WriteAllText(Path.Combine(data, "save", "Replays", "corrupt.rep"), "not a run");
        using (var other = File.Create(Path.Combine(data, "save", "Replays", "other.rep")))
            new BinaryFormatter().Serialize(other, new List<string> { "not a run" });
        Boot();
        show = Run("click Stats", "wait 2", "show");
        Assert.Equal(new[] { Path.GetFileNameWithoutExtension(saved[0]) }, Texts("Run/title", show));
        Assert.Equal("Stages Completed: 1", Text("Run/stages", show));
        // Choosing it shows its totals and a button for each stage; a stage shows its own stats.
        show = Run("click Run", "wait 0.1", "show");
        Assert.Equal(new[] { "Final", "Stage 2", "Stage 1" }, Texts("StageButton/label", show));
        Assert.Equal("20", Text("LivesCount/value", show));
        show = Run("click Stage 1", "wait 0.1", "show");
        Assert.Equal(("Stage", "1"), (Text("StageCount/label", show), Text("StageCount/value", show)));
        Assert.Equal(("Ogre", $"{lost[0]}"), (Text("BossCount/value", show), Text("LivesCount/value", show)));
        Assert.Equal($"{lost[1]}", Text("LivesCount/value", Run("click Stage 2", "wait 0.1", "show")));
        NoExceptions();
    }

    [Fact] // 12
    public void Popups_show_for_a_tower_an_enemy_an_alignment_and_an_ability_and_a_drag_sets_targeting()
    {
        StartRun(517);
        Run("key G");
        Buy("Archer");
        Run("click Archer", "press 5.5 2.5");
        string show = Run("point 5.5 2.5", "wait 0.1", "show");
        Assert.Equal(("Archer", "3"), (Text("TowerPopup/tower_name", show), Text("TowerPopup/range", show)));
        show = Run("hover Alignments/Alignment", "wait 0.1", "show");
        Assert.Equal("Ranger", Text("AlignmentPopup/alignment_name", show));
        Assert.Null(Text("TowerPopup/tower_name", show));
        show = Run("hover Archer/Ability", "wait 0.1", "show");
        Assert.Equal(("Untargeted", "8 seconds"), (Text("AbilityPopup/targeted", show), Text("AbilityPopup/charges", show)));

        Run("key Space", "wait 2");
        Enemy enemy = UnityEngine.Object.FindObjectsOfType<Enemy>().First();
        Vector2 at = enemy.transform.position;
        show = Run(FormattableString.Invariant($"point {at.x} {at.y}"), "wait 0.05", "show");
        Assert.Equal(enemy.info.name, Text("EnemyPopup/enemy_name", show));
        // A click on the tower highlights it: its popup stays while the mouse is elsewhere, until
        // a click on nothing.
        Assert.Equal("Archer", Text("TowerPopup/tower_name", Run("press 5.5 2.5", "point 0.5 7.5", "wait 0.1", "show")));
        Assert.Null(Text("TowerPopup/tower_name", Run("press 0.5 7.5", "wait 0.1", "show")));
        // A right drag from the tower picks its targeting priority by direction.
        var archer = (ITargetTower)fight.GetTowerIfSpawned(Owned("Archer"));
        Assert.Equal(TargetCollector.Priority.Closest, archer.targeting_priority);
        Run("rdrag 5.5 2.5 5.5 0.5");
        Assert.Equal(TargetCollector.Priority.LowestHealth, archer.targeting_priority);
        Run("rdrag 5.5 2.5 7.5 2.5");
        Assert.Equal(TargetCollector.Priority.Tier, archer.targeting_priority);
        Assert.Null(Game.Find("TargetWheel"));
        NoExceptions();
    }

    [Fact] // 13
    public void Speed_buttons_pause_and_run_the_fight_at_normal_and_double_speed()
    {
        StartRun();
        Run("key Space", "wait 3");
        Assert.True(fight.is_fight_active, "Space starts the fight");
        Enemy enemy = UnityEngine.Object.FindObjectsOfType<Enemy>().First();
        Run("click Pause");
        Assert.Equal(0f, Time.timeScale);
        Vector2 at = enemy.transform.position;
        Run("wait 1");
        Assert.Equal(at, (Vector2)enemy.transform.position);
        foreach (var (button, scale) in new[] { ("Normal", 1f), ("Fast", 2f) })
        {
            Run("click " + button);
            Assert.Equal(scale, Time.timeScale);
            float time = Time.time;
            for (int i = 0; i < 60; i++) Host.Step();  // one second of frames
            Assert.Equal(scale, Time.time - time, 2);
        }
        Assert.NotEqual(at, (Vector2)enemy.transform.position);
        NoExceptions();
    }

    [Fact] // 14
    public void Debug_keys_give_gold_walls_end_the_fight_and_write_damage_and_silence_logs()
    {
        StartRun();
        Buy("Archer");
        Run("click Archer", "press 5.5 2.5", "key G");
        Assert.Equal(("102", "1"), (Text("Gold/gold"), Text("Gold/silver")));   // G: 100 gold and 1 silver
        Assert.Equal("1G", Text("Walls/Count"));
        Run("key W");                                                          // W: a wall to place
        Assert.Equal(("1", 1), (Text("Walls/Count"), fight.walls));

        Run("key Space", "wait 3");
        string debug = Application.dataPath + "\\Debug.txt";                  // D: the enemies' damage lists
        Assert.False(File.Exists(debug));
        Run("key D");
        Assert.True(File.Exists(debug));
        Assert.Matches(@"Projectile Tower.* : False", Run("key S"));         // S: every tower's silence
        Run("key K", "wait 0.1");                                              // K: the fight ends
        Assert.False(fight.is_fight_active);
        Assert.Equal("Choose an item", Text("ItemChoice/Heading"));
        NoExceptions();
    }
}

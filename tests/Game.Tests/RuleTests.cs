using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, one test a rule family, through the game's own classes as the
/// host joins them: a booted session for everything that needs the engine's objects.
/// </summary>
public class RuleTests : Session
{
    static Unit CardUnit(int i) => Game.Find("Card" + i)?.GetComponent<UnitShopButton>().unit;

    [Fact]
    public void Xp_sets_the_rank_by_its_thresholds_and_the_rank_sets_the_stats_by_their_curves()
    {
        StartRun();
        Game.Run("key G");
        Player player = GameManager.player;

        // Archer: strength 10 + 4n + n²/2, range 3 + 0.1n, attack speed 1 + 0.05n, n = rank - 1.
        Unit archer = Buy("Archer");
        Assert.Equal((1, 1), (archer.xp, archer.rank));
        Assert.Equal((10f, 3f, 1f), (archer.strength.value, archer.range.value, archer.attack_speed.value));
        // A second copy is 1 xp more on the same unit, still short of rank 2.
        Buy("Archer");
        Assert.Equal((2, 1), (archer.xp, archer.rank));
        Assert.Same(archer, Assert.Single(player.unit_list));

        // Rank r takes 1 + 2 + 4 + ... + 2(r - 1) xp in all; one step may pass several ranks.
        Assert.Equal(new[] { 1, 1, 3, 7, 13, 21 }, Enumerable.Range(0, 6).Select(archer.GetRankXP));
        List<(int, int)> seen = new List<(int, int)>();
        archer.onXPChanged += u => seen.Add((u.xp, u.rank));
        for (int i = 0; i < 5; i++) archer.IncrementUnit();
        Assert.Equal(new List<(int, int)> { (3, 2), (4, 2), (5, 2), (6, 2), (7, 3) }, seen);
        Assert.Equal(20f, archer.strength.value, 4);
        Assert.Equal(3.2f, archer.range.value, 4);
        Assert.Equal(1.1f, archer.attack_speed.value, 4);

        // A modifier stays over the rank's base as the rank grows.
        archer.strength.ApplyModifier(new Modifier(0f, 1f));
        archer.IncrementUnit(14);
        Assert.Equal((21, 5), (archer.xp, archer.rank));
        Assert.Equal(2 * (10f + 16f + 8f), archer.strength.value, 4);

        // Selling refunds 70% of xp times cost, rounded up, and clears rank, xp and the unit.
        int gold = player.gold;
        Game.Run("rclick Archer");
        Assert.Equal(gold + 15, player.gold);
        Assert.Equal((0, 0), (archer.xp, archer.rank));
        Assert.Equal(10f, archer.strength.base_value, 4);
        Assert.Empty(player.unit_list);
        NoExceptions();
    }

    [Fact]
    public void Silver_carries_into_gold_spending_takes_gold_only_and_each_wave_pays_income_and_early_silver()
    {
        StartRun();
        Player player = GameManager.player;
        Assert.Equal((3, 0), (player.gold, player.silver));

        player.AddGold(0, 15);
        Assert.Equal((4, 5), (player.gold, player.silver));
        player.AddGold(1, 27);
        Assert.Equal((8, 2), (player.gold, player.silver));

        // More than the gold is refused with nothing taken; the exact gold is allowed; silver stays.
        Assert.False(player.TrySpendGold(9));
        Assert.Equal((8, 2), (player.gold, player.silver));
        Assert.True(player.TrySpendGold(8));
        Assert.Equal((0, 2), (player.gold, player.silver));
        Game.Run("click Reroll");
        Assert.Equal((0, 2), (player.gold, player.silver));

        // An income upgrade costs 3 and adds half a gold: income 1.5 pays 1 gold and 5 silver.
        player.AddGold(3);
        Game.Run("click UpgradeIncome");
        Assert.Equal((0, 2), (player.gold, player.silver));
        Assert.Equal(1.5f, player.income.value, 4);
        Assert.Equal(6, GameManager.income_upgrade_cost);

        // The first wave comes at once, so it pays the income and no early silver.
        Game.Run("click NextWave");
        Assert.Equal((1, 7), (player.gold, player.silver));
        // Sending the next wave at once adds up to 5 silver for the time left on the timer.
        Game.Run("wait 0.05");
        Game.Run("click NextWave");
        Game.Run("wait 0.05");
        Assert.Equal((3, 7), (player.gold, player.silver));
        // Waiting out the timer (20 s) pays the income alone.
        Game.Run("wait 20");
        Assert.Equal((5, 2), (player.gold, player.silver));
        NoExceptions();
    }

    [Fact]
    public void Map_paths_lead_to_the_goal_and_a_build_that_cuts_every_route_is_refused()
    {
        Boot();
        Map map;
        using (UnityEngine.Host.Building())
        {
            // A loop: the entrance (0,2) reaches the goal (4,2) along y = 2 or round by y = 1.
            map = Maps.Parse("Loop",
                ".....",
                "EPPPG",
                ".PPP.",
                "..#..");
        }
        map.Init();
        Assert.True(map.IsValid());
        Assert.Equal(new[] { 4, 3, 2, 1, 0 }, Enumerable.Range(0, 5).Select(x => map.GetDistance(x, 2)));
        Assert.Equal(new[] { 4, 3, 2 }, Enumerable.Range(1, 3).Select(x => map.GetDistance(x, 1)));
        Assert.Equal(int.MaxValue, map.GetDistance(0, 0));
        // The next tile is one step closer; equally close neighbours are both next.
        Assert.Same(map.GetTile(3, 2), map.GetNextTile(map.GetTile(2, 2)));
        Assert.True(map.IsNextTile(map.GetTile(2, 1), map.GetTile(3, 1)));
        Assert.True(map.IsNextTile(map.GetTile(2, 1), map.GetTile(2, 2)));
        Assert.False(map.IsNextTile(map.GetTile(2, 1), map.GetTile(1, 1)));
        Assert.Equal(new Vector2(2.5f, 2f), map.AdvancePosition(map.GetTile(0, 2), 2.5f));

        // Entrance, goal and blocked tiles take nothing; an open tile takes one building and
        // leaves the routes alone.
        Assert.False(map.TryBuildTile(new Vector2Int(0, 2), true));
        Assert.False(map.TryBuildTile(new Vector2Int(4, 2), true));
        Assert.False(map.TryBuildTile(new Vector2Int(2, 0), true));
        Assert.False(map.TryBuildTile(new Vector2Int(5, 2), true));
        Assert.True(map.TryBuildTile(new Vector2Int(0, 3), true));
        Assert.False(map.TryBuildTile(new Vector2Int(0, 3), true));
        Assert.Equal(4, map.GetDistance(0, 2));

        // A wall on the short lane sends the route round the loop.
        Assert.True(map.TryBuildTile(new Vector2Int(2, 2), true));
        Assert.False(map.GetTile(2, 2).can_path);
        Assert.Equal(6, map.GetDistance(0, 2));
        Assert.Same(map.GetTile(1, 1), map.GetNextTile(map.GetTile(1, 2)));
        // A wall on the other lane too would cut the entrance off: refused, nothing changes.
        Map.Tile cut = map.GetTile(2, 1);
        Assert.False(map.TryBuildTile(cut, true));
        Assert.False(cut.is_built);
        Assert.True(cut.can_path);
        Assert.Equal(6, map.GetDistance(0, 2));
        // A building that does not block pathing may stand on the path.
        Assert.True(map.TryBuildTile(cut, false));
        Assert.True(cut.can_path);
        Assert.Equal(6, map.GetDistance(0, 2));

        // Taking the wall down restores the short lane.
        map.UnbuildTile(map.GetTile(2, 2));
        Assert.Equal(4, map.GetDistance(0, 2));
        Assert.Same(map.GetTile(3, 2), map.GetNextTile(map.GetTile(2, 2)));

        // The demo maps hold their documented distances once loaded.
        Map crossing = Game.content.maps_by_tier[1][0];
        crossing.Init();
        Assert.Equal((15, 7, 5), (crossing.GetDistance(0, 1), crossing.GetDistance(6, 7), crossing.GetDistance(6, 5)));
        Assert.False(crossing.TryBuildTile(new Vector2Int(6, 6), true));
        Assert.False(crossing.TryBuildTile(new Vector2Int(3, 1), true));
        Assert.True(crossing.TryBuildTile(new Vector2Int(5, 3), true));
    }

    [Fact]
    public void Shop_draws_only_tiers_its_level_weighs_and_upgrades_raise_the_level_up_to_the_last()
    {
        StartRun();
        Shop shop = GameManager.shop;
        Player player = GameManager.player;

        HashSet<int> Draws() => new HashSet<int>(Enumerable.Range(0, 400).Select(_ => shop.GetRandom().tier));

        Assert.Equal(0, shop.current_level);
        Assert.Equal(new HashSet<int> { 1, 2, 3 }, Draws());
        Assert.Equal(new HashSet<int> { 1, 2, 3 }, shop.GetCurrentUnitList().Select(u => u.tier).ToHashSet());
        Assert.True(Enumerable.Range(1, 5).All(i => CardUnit(i).tier <= 3));

        // An upgrade costs 2, 6, 12, 20; too little gold leaves the level.
        Game.Run("click UpgradeShop");
        Assert.Equal((1, 1), (shop.current_level, player.gold));
        Assert.Equal(50f, shop.current_distribution.tier_1, 4);
        Game.Run("click UpgradeShop");
        Assert.Equal((1, 1), (shop.current_level, player.gold));

        player.AddGold(6 + 12 + 20 - 1);
        Game.Run("click UpgradeShop");
        Game.Run("click UpgradeShop");
        Game.Run("click UpgradeShop");
        Assert.Equal((4, 0), (shop.current_level, player.gold));
        Assert.True(shop.is_max);
        Assert.Same(shop.current_distribution, shop.next_distribution);
        Assert.Equal(new HashSet<int> { 1, 2, 3, 4, 5 }, Draws());
        shop.AddLevel();
        Assert.Equal(4, shop.current_level);

        // A new run starts the shop at level 0 again.
        Game.Run("key R");
        Game.Run("wait 2");
        Assert.Equal(0, GameManager.shop.current_level);
        Assert.Equal(new HashSet<int> { 1, 2, 3 }, Draws());
        NoExceptions();
    }

    [Fact]
    public void Damage_goes_through_source_and_target_modifiers_then_armor_less_penetration()
    {
        StartRun();
        Game.Run("key G");
        Unit archer = Buy("Archer");
        Map.Tile open = FightManager.instance.map.GetTilesOfType(Map.Tile.Type.Open)[0];
        Game.Run("click Archer");
        Game.Run($"press {open.position.x + 0.5f} {open.position.y + 0.5f}");
        Tower tower = FightManager.instance.GetTowerIfSpawned(archer);
        Assert.NotNull(tower);
        Game.Run("click NextWave");
        Game.Run("wait 0.1");
        Game.Run("click Pause");
        Enemy enemy = FightManager.instance.GetEnemies().First();
        enemy.armor.ChangeBase(50f);
        Assert.Equal(50f, enemy.armor.value, 4);

        float Hit(float amount, Damage.Type type, bool crit = false) => new Damage(tower, enemy, amount, type, crit).damage;

        // Armor a: damage × 100 / (100 + a); true damage ignores it.
        Assert.Equal(10f * 100f / 150f, Hit(10f, Damage.Type.Normal), 3);
        Assert.Equal(10f * 100f / 150f, Hit(10f, Damage.Type.DOT), 3);
        Assert.Equal(10f, Hit(10f, Damage.Type.True), 3);

        // Percent penetration first, then flat: 50 × 0.8 − 10 = 30. Below zero armor does nothing.
        archer.percent_armor_pen.ApplyModifier(new Modifier(0.2f, 0f));
        archer.armor_pen.ApplyModifier(new Modifier(10f, 0f));
        Assert.Equal(10f * 100f / 130f, Hit(10f, Damage.Type.Normal), 3);
        Modifier deep_pen = new Modifier(40f, 0f);
        archer.armor_pen.ApplyModifier(deep_pen);
        Assert.Equal(10f, Hit(10f, Damage.Type.Normal), 3);
        archer.armor_pen.RemoveModifier(deep_pen);

        // Dealing it takes the mitigated amount off the enemy's health; a shield soaks one normal
        // hit whole, but not damage over time.
        float health = enemy.health.value;
        Damage hit = new Damage(tower, enemy, 2f, Damage.Type.Normal);
        hit.DealDamage();
        Assert.Equal(health - 2f * 100f / 130f, enemy.health.value, 3);
        hit.DealDamage();
        Assert.Equal(health - 2f * 100f / 130f, enemy.health.value, 3);
        health = enemy.health.value;
        enemy.AddShield(1);
        new Damage(tower, enemy, 2f, Damage.Type.DOT).DealDamage();
        Assert.Equal(health - 2f * 100f / 130f, enemy.health.value, 3);
        Assert.Equal(1, enemy.shields);
        health = enemy.health.value;
        new Damage(tower, enemy, 2f, Damage.Type.Normal).DealDamage();
        Assert.Equal((health, 0), (enemy.health.value, enemy.shields));

        // A crit adds the unit's crit damage (Archer 0.5) as a multi on the source side.
        Assert.Equal(15f, Hit(10f, Damage.Type.True, crit: true), 3);

        // Flat before multi, source side then target side, and several multis compound.
        BasicDamageModEffect source_mod, target_mod;
        using (UnityEngine.Host.Building())
        {
            source_mod = Make.Asset<BasicDamageModEffect>("SourceMod", "_modifier", new Modifier(2f, 0.5f));
            target_mod = Make.Asset<BasicDamageModEffect>("TargetMod", "_modifier", new Modifier(0f, 1f));
        }
        tower.damage_modifier.AddEffect(source_mod);
        Assert.Equal(18f, Hit(10f, Damage.Type.True), 3);
        Assert.Equal(27f, Hit(10f, Damage.Type.True, crit: true), 3);
        enemy.damage_modifier.AddEffect(target_mod);
        Assert.Equal(36f, Hit(10f, Damage.Type.True), 3);
        enemy.damage_modifier.AddEffect(target_mod);
        Assert.Equal(72f, Hit(10f, Damage.Type.True), 3);
        Assert.Equal(72f * 100f / 130f, Hit(10f, Damage.Type.Normal), 3);
        tower.damage_modifier.RemoveEffect(source_mod);
        Assert.Equal(40f, Hit(10f, Damage.Type.True), 3);
        NoExceptions();
    }

    [Fact]
    public void Alignment_bonuses_switch_on_at_their_count_and_off_below_it()
    {
        StartRun();
        Player player = GameManager.player;
        Unit archer = ShopUnit("Archer"), ricochet = ShopUnit("Ricochet"), hunter = ShopUnit("Hunter"), splitter = ShopUnit("Splitter");
        Unit[] rangers = { archer, ricochet, hunter, splitter };
        float RangeBonus(Unit u) => u.range.value - u.range.base_value;
        float SpeedBonus(Unit u) => u.attack_speed.value / u.attack_speed.base_value;

        // Rangers: 2 give +0.5 range, 4 add +1 range and +20% attack speed, to Rangers only.
        player.AddUnit(archer);
        Assert.Equal(1, player.GetAlignmentRank(Alignment.Type.Ranger));
        Assert.Equal(0f, RangeBonus(archer), 4);
        Assert.Equal(0, player.bonus_count);

        player.AddUnit(ricochet);
        Assert.Equal(2, player.GetAlignmentRank(Alignment.Type.Ranger));
        Assert.Equal(1, player.bonus_count);
        Assert.All(new[] { archer, ricochet }, u => Assert.Equal(0.5f, RangeBonus(u), 4));

        Unit zapper = ShopUnit("Zapper");
        player.AddUnit(zapper);
        Assert.Equal(0f, RangeBonus(zapper), 4);

        player.AddUnit(hunter);
        Assert.Equal(0.5f, RangeBonus(hunter), 4);
        Assert.Equal(1, player.bonus_count);
        player.AddUnit(splitter);
        Assert.Equal(2, player.bonus_count);
        Assert.All(rangers, u => Assert.Equal(1.5f, RangeBonus(u), 4));
        Assert.All(rangers, u => Assert.Equal(1.2f, SpeedBonus(u), 4));
        Assert.Equal(0f, RangeBonus(zapper), 4);

        // Dropping to 3 switches the 4-bonus off, and the one leaving loses both.
        player.RemoveUnit(splitter);
        Assert.Equal(1, player.bonus_count);
        Assert.All(new[] { archer, ricochet, hunter }, u => Assert.Equal(0.5f, RangeBonus(u), 4));
        Assert.All(new[] { archer, ricochet, hunter }, u => Assert.Equal(1f, SpeedBonus(u), 4));
        Assert.Equal(0f, RangeBonus(splitter), 4);
        player.RemoveUnit(hunter);
        player.RemoveUnit(ricochet);
        Assert.Equal(0, player.bonus_count);
        Assert.Equal(0f, RangeBonus(archer), 4);
        Assert.Equal(new[] { Alignment.Type.Ranger, Alignment.Type.Mage }.ToHashSet(), player.GetAlignments().ToHashSet());

        // Game bonuses too: Merchants give +1 income at 1 and +1 more at 2.
        player.AddUnit(ShopUnit("Oracle"));
        Assert.Equal(2f, player.income.value, 4);
        player.AddUnit(ShopUnit("Treasurer"));
        Assert.Equal(3f, player.income.value, 4);
        player.RemoveUnit(ShopUnit("Oracle"));
        Assert.Equal(2f, player.income.value, 4);

        // An alignment a unit gains counts as one of its own; losing it takes the count back.
        zapper.alignments.AddAlignment(Alignment.Type.Ranger);
        Assert.Equal(2, player.GetAlignmentRank(Alignment.Type.Ranger));
        Assert.Equal(0.5f, RangeBonus(archer), 4);
        Assert.Equal(0.5f, RangeBonus(zapper), 4);
        zapper.alignments.RemoveAlignment(Alignment.Type.Ranger);
        Assert.Equal(1, player.GetAlignmentRank(Alignment.Type.Ranger));
        Assert.Equal(0f, RangeBonus(archer), 4);
        NoExceptions();
    }

    [Fact]
    public void Encounters_have_five_plus_their_number_of_waves_a_boss_last_elites_from_wave_five_and_a_final_boss_rush()
    {
        StartRun();
        Enemy AllOne(Wave wave) => wave.groups_to_spawn.SelectMany(g => g.enemies_to_spawn).Distinct().Single();

        FightInfo first = FightManager.instance.fight_info;
        IReadOnlyList<Wave> waves = first.spawns.waves_to_spawn;
        Assert.Equal(6, waves.Count);
        Assert.Contains(first.boss, Game.content.bosses);
        Assert.Equal(Wave.Attribute.Boss, waves[5].attribute);
        Assert.Same(first.boss, AllOne(waves[5]));
        Assert.InRange(waves[5].enemy_count, first.boss.min_count, first.boss.max_count);
        Assert.Empty(waves[5].elite_buffs);
        for (int w = 0; w < 5; w++)
        {
            Assert.Equal(Wave.Attribute.None, waves[w].attribute);
            Assert.Contains(AllOne(waves[w]), Game.content.enemies);
            Assert.Equal(w == 4 ? 1 : 0, waves[w].elite_buffs.Count);
        }
        Assert.Contains(waves[4].elite_buffs[0], Game.content.elite_buffs);

        // Encounter 7 (the count is private; the next load makes it 7): 12 waves, elite buffs
        // gather at waves 5 and 10, the boss is the last.
        FieldInfo encounter = typeof(GameManager).GetField("_encounter_count", BindingFlags.Instance | BindingFlags.NonPublic);
        encounter.SetValue(GameManager.instance, 6);
        GameManager.LoadFightScene();
        Game.Run("wait 3");
        FightInfo seventh = FightManager.instance.fight_info;
        Assert.Equal(7, GameManager.encounter_count);
        waves = seventh.spawns.waves_to_spawn;
        Assert.Equal(12, waves.Count);
        Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2, 0 }, waves.Select(w => w.elite_buffs.Count));
        Assert.Equal(Wave.Attribute.Boss, waves[11].attribute);
        Assert.Equal(1, waves.Count(w => w.attribute == Wave.Attribute.Boss));
        Assert.Contains(seventh.boss, waves[11].groups_to_spawn.SelectMany(g => g.enemies_to_spawn));

        // The final encounter (8) replays the bosses used so far, one boss wave each, in order.
        GameManager.LoadFightScene();
        Game.Run("wait 3");
        Assert.Equal(GameManager.final_encounter, GameManager.encounter_count);
        FightInfo rush = FightManager.instance.fight_info;
        Assert.Null(rush.boss);
        Assert.Equal(new[] { first.boss, seventh.boss }, rush.spawns.waves_to_spawn.Select(AllOne));
        Assert.All(rush.spawns.waves_to_spawn, w => Assert.Equal(1, w.enemy_count));

        // The rush used them up: the next one replays only the bosses met after it.
        GameManager.LoadFightScene();
        Game.Run("wait 3");
        Enemy ninth = FightManager.instance.fight_info.boss;
        Assert.Equal(14, FightManager.instance.fight_info.spawns.wave_count);
        encounter.SetValue(GameManager.instance, 15);
        GameManager.LoadFightScene();
        Game.Run("wait 3");
        Assert.Equal(new[] { ninth }, FightManager.instance.fight_info.spawns.waves_to_spawn.Select(AllOne));
        NoExceptions();
    }
}

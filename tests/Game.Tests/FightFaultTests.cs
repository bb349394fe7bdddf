// The fight faults of issue 5 (../shared/gaps.md H1-H4, M1, M2) and of issue 22 (by their
// numbers there), one short test each: the host's first fight (the map Crossing; its boss the
// Ogre with seeds 1 and 7)
// played in process, units given as the shop would give them and placed with the commands, then
// the fight run with `wait`.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GameHost;
using UnityEngine;
using Xunit;

public class FightFaultTests : Session
{
    static List<Damage> DamageBy(Unit unit)
    {
        var dealt = new List<Damage>();
        unit.onDamageDealt += dealt.Add;
        return dealt;
    }

    // H1: the fight's last wave is the boss (the Ogre walks to the goal); with a shield left or a
    // banish chance the fight must still end when it gets there. The other enemies are killed as
    // they come (bosses cannot be executed).
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void A_boss_reaching_the_goal_with_a_shield_or_banish_chance_ends_the_fight(bool banish)
    {
        StartRun(7);
        Assert.Equal("Ogre", fight.fight_info.boss.name);
        if (banish) GameManager.player.banish_chance.ApplyModifier(new Modifier(1f, 0f));
        else fight.GainShield(1);
        bool completed = false;
        fight.onFightCompleted += _ => completed = true;
        Enemy boss = null;
        fight.onEnemySpawn += e => { if (e.tier == Enemy.Tier.Boss) boss = e; };
        Run("click NextWave");
        for (int i = 0; i < 5; i++) Run("wait 1", "click NextWave");
        for (int i = 0; i < 240 && !completed; i++)
        {
            foreach (Enemy enemy in fight.GetEnemies().Where(e => e.tier != Enemy.Tier.Boss).Distinct())
                Kill(enemy);
            Run("wait 0.5");
        }
        Assert.False(boss.gameObject.activeSelf, "the boss has reached the goal");
        Assert.True(completed, "the fight ends once the boss has reached the goal");
        Assert.Equal(19, GameManager.player.lives);
        NoExceptions();
    }

    // H2: a damage buff a unit gains after its tower is placed reaches the tower's damage, and
    // leaves it again when the buff is removed.
    [Fact]
    public void A_damage_buff_gained_and_lost_after_placement_reaches_the_tower()
    {
        StartRun();
        Unit archer = Give("Archer");
        Place(archer, 5, 2);
        UnitBuffController plus_two = BuffSet.UnitBuff("PlusTwoBuff", 0f, false,
            Make.Asset<UnitDamageModifierBuffEffect>("PlusTwoDamage", "modifier", Game.content.buffs.plus_two));
        int id = plus_two.Apply(archer, archer);
        List<Damage> dealt = DamageBy(archer);
        Run("click NextWave", "wait 8");
        Assert.NotEmpty(dealt);
        Assert.All(dealt, d => Assert.Equal(2f, d.source_modifier.flat));

        plus_two.Remove(id);
        dealt.Clear();
        Run("click NextWave", "wait 8");
        Assert.NotEmpty(dealt);
        Assert.All(dealt, d => Assert.Equal(0f, d.source_modifier.flat));
        NoExceptions();
    }

    // H3 and H4: the Orbweaver's ball and the Oracle's orbs hit the enemies walking past them
    // (the first wave comes from the top entrance and turns right below the tower). The fight
    // starts once the session is past a ball's lifetime (3 s), as a player's would.
    [Theory]
    [InlineData("Orbweaver")]
    [InlineData("Oracle")]
    public void Ball_and_orb_towers_hit_enemies_passing_by(string name)
    {
        StartRun();
        Unit unit = Give(name);
        Place(unit, 7, 6);
        List<Damage> dealt = DamageBy(unit);
        Run("wait 3", "click NextWave", "wait 15");
        Assert.NotEmpty(dealt);
        NoExceptions();
    }

    // M1: a tower counts the walls beside it (left, below), not the one diagonally above-right.
    [Fact]
    public void Walls_count_as_adjacent_from_the_cell_centres()
    {
        StartRun();
        Unit archer = Give("Archer");
        Place(archer, 9, 2);
        UnitBuffController wall_crit = BuffSet.UnitBuff("WallCrit", 0f, false,
            Make.Asset<CritPerAdjacentWall>("WallCritChance", "chance_per_wall", new Modifier(0.1f, 0f), "damage_per_wall", new Modifier(0f, 0f)));
        float crit_chance = archer.crit_chance;
        fight.AddWall(3);
        Run("click Walls", "press 8.5 2.5");           // left, placed before the buff
        wall_crit.Apply(archer, archer);
        Run("click Walls", "press 9.5 1.5",            // below
            "click Walls", "press 10.5 3.5");          // diagonal
        Assert.Equal(3, fight.wall_positions.Count);
        Assert.Equal(crit_chance + 0.2f, archer.crit_chance, 4);
        NoExceptions();
    }

    // M2: a lone Centurion placed mid-fight fires one javelin a volley, and once it is sold the
    // next placement works.
    [Fact]
    public void A_Centurion_placed_mid_fight_counts_no_neighbour_and_selling_it_leaves_placement_working()
    {
        StartRun();
        Unit centurion = Give("Centurion");
        Unit archer = Give("Archer");
        Run("click NextWave", "wait 1");
        Tower tower = Place(centurion, 5, 2);
        int volleys = 0;
        tower.onAttack += _ => volleys++;
        List<Damage> dealt = DamageBy(centurion);
        Run("wait 10");
        Assert.NotEmpty(dealt);
        Assert.True(dealt.Count <= volleys, $"{dealt.Count} hits from {volleys} volleys");

        Run("rclick Centurion", "wait 0.1");
        Place(archer, 5, 3);
        Run("wait 0.1");
        NoExceptions();
    }

    // 5: every targeting order ties an enemy of the first wave with itself.
    [Fact]
    public void Targeting_orders_tie_an_enemy_with_itself()
    {
        StartRun();
        Run("key Space", "wait 1");
        Enemy enemy = fight.GetEnemies().First();
        var orders = new IComparer<Enemy>[] { new Enemy.DistanceComparer(), new Enemy.FurthestDistanceComparer(),
            new Enemy.HighestHealthDistanceComparer(), new Enemy.LowestHealthDistanceComparer(),
            new Enemy.HighestArmorDistanceComparer(), new Enemy.HighestTierDistanceComparer() };
        Assert.All(orders, order => Assert.Equal(0, order.Compare(enemy, enemy)));
    }

    // 7: a special enemy (here a Grunt made special) that walks into the goal with no shield left
    // costs a life and leaves the count of the enemies remaining as it was.
    [Fact]
    public void A_special_enemy_reaching_the_goal_leaves_the_enemy_count()
    {
        StartRun();
        Run("key Space", "wait 0.5");
        string remaining = Text("Status/Enemies");
        Enemy grunt = Game.content.enemies.First(e => e.info.name == "Grunt");
        Make.Set(grunt, "_tier", Enemy.Tier.Special);
        fight.SpawnEnemy(grunt, new Vector2(10.5f, 5.5f));
        Make.Set(grunt, "_tier", Enemy.Tier.Normal);
        Run("wait 1.5");
        Assert.Equal(19, player.lives);
        Assert.Equal(remaining, Text("Status/Enemies"));
        NoExceptions();
    }

    // 10: on a map where no tile has a route to a goal, the search for the closest path ends.
    [Fact]
    public void The_closest_path_search_ends_on_a_map_without_a_route()
    {
        Boot();
        Map map;
        using (UnityEngine.Host.Building())
            map = Maps.Parse("NoGoal", "E.P", "...");
        map.Init();
        Task<Map.Tile> search = Task.Run(() => map.GetClosestPath(new Vector2(0.5f, 0.5f)));
        Assert.True(search.Wait(5000), "the search ends");
        Assert.Null(search.Result);
    }
}

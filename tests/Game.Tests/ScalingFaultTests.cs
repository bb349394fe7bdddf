// The scaling buff faults of ../shared/gaps.md (G5, G6, G9, G10), one short test each: buffs built
// here as the inspector would hold them, applied as the game applies them (a unit's passive, a unit
// or bonus buff, an enemy buff from a tower), then played through the host's fights.
using System.Linq;
using GameHost;
using Xunit;

public class ScalingFaultTests : Session
{
    /// <summary>Boots and sets the unit's passive buff before Start, as its asset would hold it.</summary>
    void StartRunWithPassive(string unit, UnitBuffController passive, int seed = 1)
    {
        Boot(seed);
        Make.Set(UnitList.GetUnit(unit), "passive_buff", passive);
        Run("click Start", "wait 2");
        Assert.True(Singleton<FightManager>.has_instance && fight.fight_info != null, "the run's first fight is loaded");
    }

    // G5: +0.1 range per strength of the source is that from the start, as a unit buff and as a
    // bonus (whose info has no source), and follows the source's strength.
    [Fact]
    public void A_strength_scaled_buff_scales_from_the_start()
    {
        StartRun();
        Unit archer = Give("Archer"), brute = Give("Brute");
        var scaled = Make.Asset<ScalingStatBuffEffect>("RangePerStrength", "is_range_buff", true, "modifier", new Modifier(0.1f, 0f));
        float range = archer.range, brute_range = brute.range;
        BuffSet.UnitBuff("Scaled", 0f, false, scaled).Apply(archer, brute);
        BuffSet.Bonus("ScaledBonus", scaled).Apply(brute);
        Assert.Equal(range + 0.1f * brute.strength, archer.range, 3);
        Game.content.buffs.inspired.Apply(brute, brute);
        Assert.Equal(range + 0.1f * brute.strength, archer.range, 3);
        Assert.Equal(brute_range + 0.1f * brute.strength, brute.range, 3);
        NoExceptions();
    }

    // G6: the armor shred takes its ratio of the tower's strength per stack.
    [Fact]
    public void Scaled_armor_shred_takes_its_ratio_of_strength()
    {
        StartRun();
        Tower tower = Place(Give("Archer"), 11, 0);
        EnemyBuffController shred = BuffSet.EnemyBuff("ScaledShred", 0f, true, true, 0, false,
            Make.Asset<ScalingReduceArmorEnemyBuffEffect>("ScaledShredArmor", "ratio", 0.25f));
        Run("click NextWave", "wait 1");
        Enemy enemy = fight.GetEnemies().First(e => e.is_active);
        float armor = enemy.armor;
        shred.Apply(enemy, tower, 2);
        Assert.Equal(armor - 0.25f * tower.strength * 2, enemy.armor, 3);
        NoExceptions();
    }

    // G9: +1 strength per wall counts this fight's walls: as the Archer's passive it starts the
    // next fight at none, and applied mid-fight (to the Brute) it counts the walls placed after.
    [Fact]
    public void A_per_wall_buff_counts_the_walls_of_the_current_fight()
    {
        UnitBuffController per_wall = BuffSet.UnitBuff("PerWall", 0f, false,
            Make.Asset<StackBuffPerWall>("PerWallStrength", "base_modifier", new Modifier(1f, 0f)));
        StartRunWithPassive("Archer", per_wall);
        Unit archer = Give("Archer"), brute = Give("Brute");
        float strength = archer.strength, brute_strength = brute.strength;
        per_wall.Apply(brute, brute);
        fight.AddWall(2);
        Run("click Walls", "press 8.5 2.5", "click Walls", "press 9.5 1.5");
        Assert.Equal(strength + 2f, archer.strength, 3);
        Assert.Equal(brute_strength + 2f, brute.strength, 3);
        NextFight();
        Assert.Equal(2, GameManager.encounter_count);
        Assert.Equal(strength, archer.strength, 3);
        Assert.Equal(brute_strength, brute.strength, 3);
        NoExceptions();
    }

    // G10: the Bulwark's passive (1 gold a death, +1 strength a banish) is applied at the run's
    // start, with no fight loaded, and works in every fight, counting that fight's banishes.
    [Fact]
    public void Enemy_death_and_banish_passives_work_in_every_fight()
    {
        StartRunWithPassive("Bulwark", BuffSet.UnitBuff("Bounty", 0f, false,
            Make.Asset<OnEnemyDieGainGoldBuffEffect>("BountyGold", "gold", 1),
            Make.Asset<StatPerBanishBuffEffect>("BanishStrength", "is_strength", true, "per_banish_modifier", new Modifier(1f, 0f))), 405);
        Unit bulwark = Give("Bulwark");
        float strength = bulwark.strength;
        for (int encounter = 1; encounter <= 2; encounter++)
        {
            Assert.Equal(encounter, GameManager.encounter_count);
            Assert.Equal(strength, bulwark.strength, 3);
            Run("click NextWave", "wait 2");
            var enemies = fight.GetEnemies().Where(e => e.is_active).Distinct().ToList();
            int gold = player.gold;
            Kill(enemies[0]);
            Assert.Equal(gold + 1, player.gold);
            fight.Banish(enemies[1]);
            Assert.Equal(strength + 1f, bulwark.strength, 3);
            NextFight();
        }
        NoExceptions();
    }
}

// The content faults G4, G11, G15 and G16 of ../shared/gaps.md and finds 23 and 24 of issue 23,
// one short test each: the host's first fight on Crossing played in process, the effect, ability
// or enemy behaviour the demo lacks built in the test with GameHost.Make and given to a unit or
// enemy as the game would hold it.
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class EffectFaultTests : Session
{
    static void Hurt(Enemy enemy, float amount) => new Damage(player.buff_source, enemy, amount, Damage.Type.True).DealDamage();

    /// <summary>Gives the unit's ability a controller holding the effects.</summary>
    static void SetAbility(Unit unit, bool targeted, float range, params AbilityEffect[] effects) =>
        Make.Set(unit.ability, "ability", AbilitySet.Controller(unit.name + "Test", targeted, range, effects));

    // G4: every enemy is marked by an untimed Track buff as it spawns. The ones that reach the
    // goal leave the track, so the Bulwark's ExecuteTracked kills only those still on the board;
    // a Beacon still there when the fight ends leaves it too: the next fight's cast finds none.
    [Fact]
    public void Enemies_that_leave_play_leave_the_track()
    {
        StartRun();
        TrackBuffEffect track = Make.Asset<TrackBuffEffect>("TrackEffect");
        EnemyBuffController marked = BuffSet.EnemyBuff("Marked", 0f, true, false, 0, false, track);
        Unit bulwark = Give("Bulwark");
        SetAbility(bulwark, false, 0f, Make.Asset<ExecuteTrackedEnemies>("ExecuteMarked", "effect", track));
        Place(bulwark, 1, 6);
        var spawned = new List<Enemy>();
        fight.onEnemySpawn += e => { marked.Apply(e, player.buff_source); spawned.Add(e); };
        Run("click NextWave");
        for (int i = 0; i < 60 && (!spawned.Any(e => e.is_done) || bulwark.ability.is_on_cooldown); i++) Run("wait 0.5");
        List<Enemy> gone = spawned.Where(e => e.is_done).ToList(), left = spawned.Where(e => e.is_active).ToList();
        Assert.NotEmpty(gone);
        Assert.NotEmpty(left);
        Run("click Bulwark/Ability");
        Assert.All(left, e => Assert.True(e.is_dead));
        Assert.All(gone, e => Assert.False(e.is_dead, "an enemy gone to the goal is not executed"));

        fight.SpawnEnemy(Game.content.specials.Single(e => e.name == "Beacon"), new Vector2(0.5f, 7.5f));
        Run("wait 0.5");
        NextFight();
        Vector2Int open = fight.map.GetTilesOfType(Map.Tile.Type.Open).First().position;
        Place(bulwark, open.x, open.y);
        Run("click NextWave", "wait 8.5", "click Bulwark/Ability");
        NoExceptions();
    }

    // G11: an auto-cast Thunderclap that finds no target waits for one: aimed at any enemy on the
    // board (global) while its first wave is executed, or at another tower (global, or in range)
    // while the Zapper stands alone. It casts once a target comes: the next wave, a tower beside it.
    [Theory]
    [InlineData(true, true)]
    [InlineData(true, false)]
    [InlineData(false, false)]
    public void Auto_cast_waits_for_a_target(bool global, bool enemy_target)
    {
        StartRun();
        Unit zapper = Give("Zapper");
        Make.Set(zapper.ability, "_is_global", global, "is_enemy_target", enemy_target);
        Place(zapper, 9, 3);
        Run("rclick Zapper/Ability", "click NextWave");
        for (int i = 0; i < 40; i++)
        {
            foreach (Enemy enemy in fight.GetEnemies().Distinct()) Kill(enemy);
            Run("wait 0.25");
        }
        Assert.False(zapper.ability.is_on_cooldown, "no target, no cast");
        if (enemy_target) Run("click NextWave", "wait 2");
        else Place(Give("Archer"), 9, 4);
        Run("wait 0.1");
        Assert.True(zapper.ability.is_on_cooldown, "the ability is cast once a target comes");
        NoExceptions();
    }

    // G15: the Frost Giant (FreezeUnits) stuns and silences a tower when its health falls below
    // two thirds; the tower thaws when the boss dies.
    [Fact]
    public void A_freezing_boss_thaws_the_tower_when_it_dies()
    {
        StartRun();
        Unit archer = Give("Archer");
        Place(archer, 5, 2);
        Enemy boss = null;
        fight.onEnemySpawn += e => { if (e.tier == Enemy.Tier.Boss) boss = e; };
        Run("click NextWave", "wait 0.5");
        fight.SpawnEnemy(Game.content.bosses.Single(e => e.name == "Frost Giant"), new Vector2(0.5f, 1.5f));
        Run("wait 0.1");
        Hurt(boss, boss.health.max * 0.6f);
        Assert.True(archer.is_stunned && archer.is_silenced, "the Archer is frozen");
        Hurt(boss, boss.health.max);
        Run("wait 0.1");
        Assert.True(boss.is_dead);
        Assert.False(archer.is_stunned || archer.is_silenced, "the Archer thaws when the boss dies");
        NoExceptions();
    }

    // G16: a single-attack BondedAttack cast where no enemy stands does nothing, and the ability
    // still goes on cooldown.
    [Fact]
    public void A_single_bonded_attack_on_an_empty_circle_does_nothing()
    {
        StartRun();
        Unit archer = Give("Archer"), zapper = Give("Zapper");
        SetAbility(archer, true, 1f, Make.Asset<BondedUnitsAttackEffect>("BondedSingle", "is_single_attack", true));
        Place(archer, 1, 6);
        Place(zapper, 2, 6);
        Run("click NextWave", "wait 8.5");
        archer.FormBond(zapper);
        zapper.FormBond(archer);
        Run("click Archer/Ability", "press 1.5 4.5");
        Assert.True(archer.ability.is_on_cooldown, "the cast puts the ability on cooldown");
        NoExceptions();
    }

    // Issue 23, find 23: a BondedAttack cast on an enemy while the caster is bonded to a unit
    // with no tower on the board passes over that unit.
    [Fact]
    public void A_bonded_attack_passes_over_a_bonded_unit_with_no_tower()
    {
        StartRun();
        Unit archer = Give("Archer"), zapper = Give("Zapper");
        SetAbility(archer, true, 1f, Make.Asset<BondedUnitsAttackEffect>("BondedAll", "is_single_attack", false));
        Place(archer, 1, 6);
        Run("click NextWave", "wait 8.5");
        archer.FormBond(zapper);
        fight.SpawnEnemy(Game.content.enemies.First(e => e.info.name == "Grunt"), new Vector2(1.5f, 4.5f));
        Run("click Archer/Ability", "press 1.5 4.5");
        Assert.True(archer.ability.is_on_cooldown, "the cast puts the ability on cooldown");
        NoExceptions();
    }

    // Issue 23, find 24: the Demolisher's ClusterBomb scatters bombs whose blasts grow with its
    // area of effect, down the chain: at 1.5 (main blast 2.25 tiles, bombs 0.9), a second-ring
    // bomb landing 2 tiles north of the tower hits an Ogre (of radius 0.45) held 3.15 tiles north.
    [Fact]
    public void Cluster_bomb_blasts_grow_with_the_area_of_effect_down_the_chain()
    {
        StartRun();
        Unit demolisher = Give("Demolisher");
        demolisher.IncrementUnit(2);   // rank 2 unlocks its ability
        demolisher.area_of_effect.ApplyModifier(new Modifier(0.5f, 0f));
        Place(demolisher, 9, 2);
        Run("key Space", "wait 8.5");
        fight.GainShield(1000);
        Enemy ogre = null;
        fight.onEnemySpawn += e => ogre ??= e;
        fight.SpawnEnemy(Game.content.bosses.Single(e => e.name == "Ogre"), new Vector2(9.5f, 5.65f));
        ogre.speed.ApplyModifier(new Modifier(0f, -1f));
        ogre.transform.position = new Vector3(9.5f, 5.65f, 0f);
        int hits = 0;
        demolisher.onDamageDealt += d => { if (d.target == ogre && d.source is AbilityInstance) hits++; };
        Run("click Demolisher/Ability", "wait 2");
        Assert.Equal(1, hits);
        NoExceptions();
    }
}

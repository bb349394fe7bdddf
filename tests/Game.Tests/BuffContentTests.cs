// Faults met while playing the unit buffs, on-hits, damage modifiers and game bonuses that the
// demo content carries (unit passives, tower buffs, alignment bonuses), one short test each.
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class BuffContentTests : Session
{
    // The Reaper is a Highlander: +5% strength for each alignment bonus on, a game-only bonus
    // (Cleric 2, a shield) included.
    [Fact]
    public void A_Highlander_counts_every_alignment_bonus_on()
    {
        StartRun();
        Unit reaper = Give("Reaper");
        Assert.Equal(16f * 1.05f, reaper.strength.value, 3);   // Highlander 1
        Give("Bulwark");                                       // Mason 1
        Give("Mystic");                                        // Cleric 2
        Assert.Equal(3, player.bonus_count);
        Assert.Equal(16f * 1.15f, reaper.strength.value, 3);
        NoExceptions();
    }

    // The Stormcaller's hits make the towers bonded to it attack the same enemy: the Exiler, out
    // of its own reach of the path, lands only those bonus attacks, and the fight goes on.
    [Fact]
    public void A_bonded_Exiler_attacks_what_the_Stormcaller_hits()
    {
        StartRun();
        Unit stormcaller = Give("Stormcaller"), exiler = Give("Exiler");
        Place(exiler, 2, 7);
        Place(stormcaller, 5, 6);
        Assert.Contains(exiler, stormcaller.bonds);
        Run("click NextWave", "wait 10");
        Assert.True(exiler.last_fight_tracker.damage.value > 0f, "the Exiler's bonus attacks hit");
        NoExceptions();
    }

    // Issue 23, find 28: the Reaper's Venom Edge (poison on hit for 6 s) ends without a fault on
    // a Reaper sold before it runs out.
    [Fact]
    public void Venom_Edge_ends_cleanly_on_a_Reaper_sold_first()
    {
        StartRun();
        Unit reaper = Give("Reaper");
        reaper.IncrementUnit(2);   // rank 2 unlocks its ability
        Place(reaper, 5, 2);
        Run("click NextWave", "wait 8.5", "click Reaper/Ability", "wait 0.1");
        Assert.True(reaper.ability.is_on_cooldown, "Venom Edge is cast");
        Run("rclick Reaper", "wait 7");
        NoExceptions();
    }

    // Issue 23, find 33: the Orbweaver's Oblivion shreds the armor of the enemies within its blast
    // as shown, 1 tile times its area of effect: at 2, a grunt 1.5 tiles from the kill.
    [Fact]
    public void Oblivion_shreds_within_the_blast_its_area_of_effect_shows()
    {
        StartRun();
        Unit orbweaver = Give("Orbweaver");
        Tower tower = Place(orbweaver, 11, 0);
        orbweaver.area_of_effect.ApplyModifier(new Modifier(1f, 0f));
        Run("key Space", "wait 0.5");
        var grunts = new List<Enemy>();
        fight.onEnemySpawn += grunts.Add;
        for (int i = 0; i < 2; i++) fight.SpawnEnemy(Game.content.enemies.First(e => e.info.name == "Grunt"), new Vector2(1.5f, 5.5f));
        grunts[1].transform.position = grunts[0].transform.position + new Vector3(1.5f, 0f, 0f);
        float armor = grunts[1].armor;
        grunts[0].Execute(new Damage(tower, grunts[0], 0f, Damage.Type.True));
        Assert.Equal(armor - 2f, (float)grunts[1].armor, 3);
        NoExceptions();
    }
}

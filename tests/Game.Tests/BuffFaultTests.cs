// The fight and content faults of ../shared/gaps.md that the demo content reaches (G3, G14, M3,
// M4), one short test each: the host's first fight on Crossing played in process, units given as
// the shop would give them and placed with the commands, then the fight run with `wait`.
using System;
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class BuffFaultTests : Session
{
    // G3: the Brute's Rage (timed strength buff and silence) ends with the fight, not 5 s later.
    [Fact]
    public void Timed_unit_buffs_end_with_the_encounter()
    {
        StartRun();
        Unit brute = Give("Brute");
        Place(brute, 5, 2);
        float strength = brute.strength;
        Run("click NextWave", "wait 8.5", "click Brute/Ability", "wait 0.1");   // placing starts the cooldown
        Assert.True(brute.strength > strength && brute.is_silenced, "Rage is on");
        Run("key K", "wait 0.1");
        Assert.Equal(strength, (float)brute.strength, 3);
        Assert.False(brute.is_silenced, "the silence ends with the fight");
        Run("wait 6");
        NoExceptions();
    }

    // G14: a vulture that dies takes back only its own weakness, and one that came before any
    // tower flies to the first tower placed; a beacon that dies takes back only its own haste.
    // Bulwark and Mystic shoot no enemy.
    [Fact]
    public void A_dying_vulture_or_beacon_takes_back_only_its_own_buff()
    {
        StartRun();
        Enemy vulture = Game.content.specials.Single(e => e.name == "Vulture");
        Unit bulwark = Give("Bulwark"), mystic = Give("Mystic");
        float speed = bulwark.attack_speed, mystic_speed = mystic.attack_speed;
        var vultures = new List<Enemy>();
        fight.onEnemySpawn += e => { if (e.name.StartsWith("Vulture")) vultures.Add(e); };
        Run("click NextWave", "wait 0.5");
        fight.SpawnEnemy(vulture, new Vector2(9.5f, 0.5f));
        Run("wait 0.5");
        Place(bulwark, 9, 3);
        Run("wait 4");
        Assert.True(bulwark.attack_speed < speed, "the first vulture weakens the first tower placed");
        Place(mystic, 1, 6);
        fight.SpawnEnemy(vulture, new Vector2(1.5f, 4.5f));
        Run("wait 4");
        Assert.Equal(2, vultures.Count);
        Assert.True(mystic.attack_speed < mystic_speed, "the second vulture weakens the other tower");

        Kill(vultures[1]);
        Run("wait 0.1");
        Assert.Equal(mystic_speed, (float)mystic.attack_speed, 3);
        Assert.True(bulwark.attack_speed < speed, "the living vulture's weakness stays");

        // Two hasting beacons moved onto the lane at (6, 3): an enemy there keeps the haste of
        // the one left when the other dies.
        Enemy beacon = Game.content.specials.Single(e => e.name == "Beacon");
        var beacons = new List<Enemy>();
        fight.onEnemySpawn += e => { if (e.name.StartsWith("Beacon")) beacons.Add(e); };
        for (int i = 0; i < 8; i++) fight.SpawnEnemy(beacon, new Vector2(0.5f, 7.5f));
        Run("wait 0.1");
        List<Enemy> hasting = beacons.Where(b => b.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == "Icon").color.b == 0f).Take(2).ToList();
        Assert.Equal(2, hasting.Count);
        foreach (Enemy b in hasting) b.transform.position = new Vector3(6.5f, 3.5f, 0f);
        Run("click NextWave");
        Enemy hasted = null;
        for (int i = 0; i < 40 && hasted == null; i++)
        {
            Run("wait 0.25");
            hasted = fight.GetEnemies().FirstOrDefault(e => e.is_active && e.tier == Enemy.Tier.Normal && e.speed > e.speed.base_value * 1.4f);
        }
        Assert.True(hasted != null, "an enemy walks into both auras");
        Kill(hasting[0]);
        Run("wait 0.02");
        Assert.True(hasted.speed > hasted.speed.base_value * 1.2f, "the living beacon's haste stays");
        NoExceptions();
    }

    // M3: the Oracle's orb shots leave no damage noted as incoming once they have hit; at any time
    // an enemy has at most the shots still in flight noted.
    [Fact]
    public void Oracle_shots_leave_no_incoming_damage_behind()
    {
        StartRun(7);
        Place(Give("Oracle"), 7, 6);
        Run("wait 3", "click NextWave");
        int most_noted = 0, hits = 0;
        GameManager.player.unit_list.Single(u => u.name == "Oracle").onDamageDealt += _ => hits++;
        for (int i = 0; i < 60; i++)
        {
            Run("wait 0.25");
            int in_flight = UnityEngine.Object.FindObjectsOfType<Projectile>().Length;
            int noted = fight.GetEnemies().Distinct().Where(e => e.is_active)
                .Sum(e => e.incoming_damage_tracker.DebugList().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Length);
            most_noted = Math.Max(most_noted, noted - in_flight);
        }
        Assert.True(hits > 3, $"{hits} hits");
        Assert.Equal(0, most_noted);
        NoExceptions();
    }

    // M4: a walking enemy's lead prediction beyond its current leg is where it walks to (a tile
    // centre line), as Lob shells and Shockwaves aim.
    [Fact]
    public void Lead_prediction_beyond_the_current_tile_is_on_the_lane()
    {
        StartRun();
        Run("click NextWave", "wait 1.5");
        for (int i = 0; i < 4; i++)
        {
            Enemy enemy = fight.GetEnemies().First(e => e.is_active && e.tier == Enemy.Tier.Normal);
            float lead = 1.6f;
            Vector2 predicted = enemy.pathfinder_info.PredictPosition(lead);
            Run($"wait {lead / enemy.speed}");
            Assert.True(Vector2.Distance(predicted, enemy.transform.position) < 0.15f,
                $"predicted {predicted}, walked to {(Vector2)enemy.transform.position}");
        }
        NoExceptions();
    }
}

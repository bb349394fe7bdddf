// Faults of the fight's towers and the attacks they leave on the board (issue 22), one short test
// each: the host's first fight on Crossing played in process, with the attack built from the
// host's prefab where no unit of the demo carries it as the fault needs.
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class TowerFaultTests : Session
{
    // 30: a Ricochet whose falloff (0.75 a bounce) outlasts its two repeats shoots at the Ogre;
    // no shot deals negative damage.
    [Fact]
    public void Ricochet_repeats_never_deal_negative_damage()
    {
        StartRun();
        Unit ricochet = Give("Ricochet");
        Make.Set(Place(ricochet, 5, 2), "damage_falloff", 0.75f);
        var dealt = new List<Damage>();
        ricochet.onDamageDealt += dealt.Add;
        Run("key Space", "wait 0.5");
        fight.SpawnEnemy(Game.content.bosses.Single(e => e.name == "Ogre"), new Vector2(6.5f, 1.5f));
        Run("wait 6");
        Assert.NotEmpty(dealt);
        Assert.All(dealt, d => Assert.True(d.base_damage >= 0f, $"a shot of {d.base_damage}"));
        NoExceptions();
    }

    // 6: a field that moves off a Beacon and back two seconds later (as an orbiting orb does)
    // hits it once on its return, then at the field's pace (1/3 s), not once a physics step.
    [Fact]
    public void A_field_back_on_an_enemy_hits_it_at_its_pace()
    {
        StartRun();
        Run("key Space", "wait 0.5");
        Enemy beacon = null;
        fight.onEnemySpawn += e => beacon ??= e;
        fight.SpawnEnemy(Game.content.specials.Single(e => e.name == "Beacon"));
        Run("wait 0.1");
        int hits = 0;
        Field field = Object.Instantiate(Attacks.field, beacon.transform.position, Quaternion.identity);
        field.Enable(e => { if (e == beacon) hits++; });
        Run("wait 1");
        Assert.True(hits > 0, "the field hits the Beacon");
        field.transform.position = new Vector3(-5f, -5f, 0f);
        Run("wait 2");
        hits = 0;
        field.transform.position = beacon.transform.position;
        Run("wait 0.3");
        Assert.Equal(1, hits);
        NoExceptions();
    }
}

// The units that carry the rest of the ability effects, played from the title: a path-only trap
// placed with a click off the map first, and every new unit's ability cast in a fight.
using System.Collections.Generic;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class AbilityContentTests : Session
{
    // gaps.md M6: a click off the map with a path-only tower in hand refuses the place; the next
    // click, on a path tile, places it there.
    [Fact]
    public void A_path_only_trap_is_refused_off_the_map_and_placed_on_the_path()
    {
        StartRun();
        Unit spikes = Give("Spikes");
        Run("click Spikes", "press -2.5 3.5", "press 5.5 2.5");
        Assert.False(fight.GetIsUnitPlaced(spikes));
        Run("press 6.5 3.5");
        Assert.Contains("towers: Spikes at 6,3", Show());
        NoExceptions();
    }

    // The Linker, placed after the Archer, bonds it through a gate; its Conflux makes the Archer
    // strike every enemy in the circle and frenzies both. The Mire's Quagmire is a field of its
    // effect range that halves the speed of the enemies in it, a tile from its centre too, until it
    // closes.
    [Fact]
    public void New_units_cast_their_abilities_on_bonds_and_fields()
    {
        StartRun();
        Unit archer = Give("Archer"), linker = Give("Linker"), mire = Give("Mire");
        linker.IncrementUnit(2);   // rank 2 unlocks its ability
        Place(archer, 5, 2);
        Place(linker, 7, 3);
        Place(mire, 9, 2);
        Assert.Equal(new[] { archer }, linker.bonds);
        Assert.Single(Object.FindObjectsOfType<ConduitGate>());

        Run("key Space", "wait 0.5");
        fight.GainShield(1000);
        var grunts = new List<Enemy>();
        fight.onEnemySpawn += grunts.Add;
        for (int i = 0; i < 3; i++) fight.SpawnEnemy(Game.content.enemies.First(e => e.info.name == "Grunt"), new Vector2(6.5f, 2.5f));
        fight.onEnemySpawn -= grunts.Add;
        Run("click Mire/Ability", "press 7.5 2.5", "wait 0.1");
        var alive = grunts.Where(g => g.is_active).ToList();   // the Linker's bolts may kill one at once
        Assert.NotEmpty(alive);
        Assert.All(alive, g => Assert.Equal(g.speed.base_value * 0.5f, g.speed.value, 3));

        var struck = new HashSet<Enemy>();
        archer.onDamageDealt += d => struck.Add(d.target);
        Run("click Linker/Ability", "press 6.5 3.5", "wait 0.3");
        Assert.Superset(new HashSet<Enemy>(alive), struck);
        Assert.Equal((15f, 1.5f), ((float)archer.strength, (float)archer.attack_speed));
        Run("wait 5");
        Assert.All(grunts.Where(g => g), g => Assert.Equal(g.speed.base_value, g.speed.value, 3));
        NoExceptions();
    }
}

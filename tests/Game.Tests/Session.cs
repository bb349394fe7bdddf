// What the test classes share: a session of the host played in process as a player would
// (GameHost.Game.Boot + Game.Run), its run history in a temp folder of the test's own that goes
// with the test, and the helpers that start a run, run commands, read what `show` prints, buy,
// give and place units, kill enemies and go on to the next fight. The engine's state is static,
// so the tests never run in parallel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Session : IDisposable
{
    protected readonly string data;

    protected Session() => data = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));

    public void Dispose() { if (Directory.Exists(data)) Directory.Delete(data, true); }

    protected static Player player => GameManager.player;
    protected static FightManager fight => Singleton<FightManager>.instance;

    /// <summary>A fresh session, the run history in this test's own folder. Seeds 1 and 7: the
    /// first fight is on Crossing against the Ogre; seed 3: the Warlord; seed 517: the Spider Queen.</summary>
    protected void Boot(int seed = 1) => Game.Boot(seed, Path.Combine(data, "save"));

    /// <summary>Boots and presses Start: the first fight's shop, before the fight.</summary>
    protected void StartRun(int seed = 1)
    {
        Boot(seed);
        Run("click Start", "wait 2");
        Assert.True(Singleton<FightManager>.has_instance && fight.fight_info != null, "the run's first fight is loaded");
    }

    /// <summary>Runs the commands; one the host refuses ("error: ...") fails the test.</summary>
    protected static string Run(params string[] commands)
    {
        string output = Game.RunAll(commands);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    protected static string Show() => Game.Run("show");

    /// <summary>Every text `show` prints for LABEL ("Gold/gold"), in screen order.</summary>
    protected static List<string> Texts(string label, string show) =>
        show.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(label + ": ")).Select(l => l.Substring(label.Length + 2)).ToList();

    /// <summary>The first text for LABEL, or null when none is on screen.</summary>
    protected static string Text(string label, string show = null) => Texts(label, show ?? Show()).FirstOrDefault();

    protected static int Gold() => int.Parse(Text("Gold/gold"));

    /// <summary>The shop card offering the unit, or null.</summary>
    protected static string Card(string unit)
    {
        string show = Show();
        return Enumerable.Range(1, 5).Select(i => $"Card{i}").FirstOrDefault(c => Text(c + "/tower_name", show) == unit);
    }

    /// <summary>Buys the unit from the shop, rerolling (with G gold) until a card offers it; returns the owned unit.</summary>
    protected static Unit Buy(string unit)
    {
        for (int i = 0; i < 50 && Card(unit) == null; i++) Run("key G", "click Reroll");
        Assert.True(Card(unit) != null, $"a card offers {unit}");
        Run("click " + Card(unit));
        return Owned(unit);
    }

    protected static Unit Owned(string unit) => player.unit_list.Single(u => u.name == unit);

    protected static Unit ShopUnit(string name) => GameManager.shop.GetUnitList().Single(u => u.name == name);

    /// <summary>Gives the player the unit as a purchase does (ShopManager.BuyUnit): rank 1, owned, with its button.</summary>
    protected static Unit Give(string name)
    {
        Unit unit = ShopUnit(name);
        unit.IncrementUnit(1);
        player.AddUnit(unit);
        return unit;
    }

    /// <summary>Takes the unit's button and places its tower on tile x, y.</summary>
    protected static Tower Place(Unit unit, int x, int y)
    {
        Run("click " + unit.name, $"press {x + 0.5f} {y + 0.5f}");
        Tower tower = fight.GetTowerIfSpawned(unit);
        Assert.True(tower != null, unit.name + " is placed");
        return tower;
    }

    /// <summary>Kills the enemy outright, as an execute by the player does.</summary>
    protected static void Kill(Enemy enemy) => enemy.Execute(new Damage(player.buff_source, enemy, 0f, Damage.Type.True));

    /// <summary>Ends the fight (K; Space first begins it if need be), takes Item1 if items are
    /// offered, giving it to Unit1 if it wants a unit, and waits for the next fight.</summary>
    protected static void NextFight()
    {
        Run("key Space", "key K", "wait 0.5");
        if (Text("ItemChoice/Heading") != null) Run("click Item1", "wait 0.1");
        if (Text("ChooseUnit/Heading") != null) Run("click Unit1");
        Run("wait 3");
    }

    protected static void NoExceptions() => Assert.True(Game.exceptions.Count == 0, string.Join("\n", Game.exceptions));
}

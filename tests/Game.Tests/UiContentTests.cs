// The fight scene's ranking of the player's units (TrackerStatPanel), driven in process as a
// player would (Session.cs), asserting on what `show` prints.
using System;
using System.Linq;
using Xunit;

public class UiContentTests : Session
{
    /// <summary>The ranking shows the stat and scope, and the player's units top first by that
    /// figure of their trackers, with its whole part.</summary>
    static void Ranks(string stat, string scope, Func<Unit, float> figure)
    {
        string show = Show();
        Assert.Equal(stat, Text("Ranking/Stat", show));
        Assert.Equal(scope, Text("Ranking/Scope", show));
        var ranked = player.unit_list.OrderByDescending(figure).ToList();
        Assert.Equal(ranked.Select(u => u.name), Texts("Ranked/tower_name", show));
        Assert.Equal(ranked.Select(u => $"{(int)figure(u)}"), Texts("Ranked/count", show));
    }

    [Fact]
    public void Ranking_orders_the_units_by_the_stat_and_scope_its_buttons_choose()
    {
        StartRun();
        Run("key G");
        Unit archer = Buy("Archer"), zapper = Buy("Zapper");
        Place(archer, 2, 2);
        Place(zapper, 8, 4);
        Run("click NextWave", "wait 130", "click Item1", "wait 3");

        // The next fight's scene ranks the units by kills over the whole run; the buttons turn it
        // to damage and back, and to this fight's figures and back.
        Ranks("kills", "game", u => u.tracker.kills.value);
        Run("click Ranking/NextStat");
        Ranks("damage", "game", u => u.tracker.damage.value);
        Run("click Ranking/PreviousStat");
        Ranks("kills", "game", u => u.tracker.kills.value);

        Place(zapper, 8, 4);
        Run("click NextWave", "wait 10", "click Ranking/NextStat", "click Ranking/NextScope");
        Ranks("damage", "encounter", u => u.last_fight_tracker.damage.value);
        Assert.Equal(0f, archer.last_fight_tracker.damage.value);
        Run("click Ranking/PreviousScope");
        Ranks("damage", "game", u => u.tracker.damage.value);
        NoExceptions();
    }
}

// The fight scene's ranking of the player's units (TrackerStatPanel), driven in process as a
// player would (Session.cs), asserting on what `show` prints.
using Xunit;

public class UiContentTests : Session
{
    /// <summary>The ranking shows the stat and scope, and the units in this order, top first.</summary>
    static string Ranks(string stat, string scope, params string[] names)
    {
        string show = Show();
        Assert.Equal(stat, Text("Ranking/Stat", show));
        Assert.Equal(scope, Text("Ranking/Scope", show));
        Assert.Equal(names, Texts("Ranked/tower_name", show));
        return show;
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
        string show = Ranks("kills", "game", "Zapper", "Archer");
        Assert.Equal(new[] { $"{zapper.tracker.kills.value}", $"{archer.tracker.kills.value}" }, Texts("Ranked/count", show));
        Run("click Ranking/NextStat");
        Ranks("damage", "game", "Archer", "Zapper");
        Run("click Ranking/PreviousStat");
        Ranks("kills", "game", "Zapper", "Archer");

        Place(zapper, 8, 4);
        Run("click NextWave", "wait 10", "click Ranking/NextStat", "click Ranking/NextScope");
        show = Ranks("damage", "encounter", "Zapper", "Archer");
        Assert.Equal("0", Texts("Ranked/count", show)[1]);
        Run("click Ranking/PreviousScope");
        Ranks("damage", "game", "Archer", "Zapper");
        NoExceptions();
    }
}

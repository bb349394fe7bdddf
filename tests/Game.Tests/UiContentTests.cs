// The fight scene's ranking of the player's units (TrackerStatPanel) and its popups, driven in
// process as a player would (Session.cs), asserting on what `show` prints.
using System;
using System.Linq;
using UnityEngine;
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

    // The enemy popup gives the health an enemy has left, and the ability popup the rank at which
    // the ability's button first takes a click.
    [Fact]
    public void Popups_show_an_enemys_health_left_and_the_rank_that_unlocks_an_ability()
    {
        StartRun();
        Run("key G", "click UpgradeShop", "click UpgradeShop");
        Unit seer = Buy("Seer");
        Place(seer, 5, 2);
        Run("click NextWave", "wait 4");
        Enemy enemy = UnityEngine.Object.FindObjectsOfType<Enemy>().First(e => !e.health.IsFull());
        Vector2 at = enemy.transform.position;
        string show = Run(FormattableString.Invariant($"point {at.x} {at.y}"), "wait 0.05", "show");
        Assert.Equal("Health " + enemy.health.value, Text("EnemyPopup/health", show));
        show = Run("hover Seer/Ability", "wait 5", "show");   // past the cooldown begun on placing
        Assert.Equal("Unlocked at Rank 2", Text("AbilityPopup/rank_unlock", show));
        Assert.Equal(("Lv. 1", "Seer  [disabled]"), (Text("Unit/level_label", show), Text("Ability/text", show)));

        Buy("Seer");
        Buy("Seer");
        NextFight();
        Place(seer, 5, 2);
        show = Run("click NextWave", "wait 9", "show");
        Assert.Equal(("Lv. 2", "Seer"), (Text("Unit/level_label", show), Text("Ability/text", show)));
        NoExceptions();
    }
}

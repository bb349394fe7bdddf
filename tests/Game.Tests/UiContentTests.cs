// The fight scene's ranking of the player's units (TrackerStatPanel), its popups, range circle,
// targeting wheel and ability aiming, driven in process as a player would (Session.cs).
using System;
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using UnityEngine.UI;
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

    // A tower removed while it is hovered or highlighted takes the range circle with it; a
    // targeting wheel cancelled with Escape leaves no sector lit for the next drag.
    [Fact]
    public void A_removed_tower_hides_its_range_and_a_cancelled_wheel_leaves_no_sector_lit()
    {
        StartRun();
        Unit zapper = Give("Zapper"), seer = Give("Seer"), archer = Give("Archer");
        Place(zapper, 5, 2);
        Run("point 5.5 2.5", "wait 0.1");
        Assert.NotNull(Game.Find("TowerRange"));
        fight.RemoveTower(zapper);
        Run("wait 0.1");
        Assert.Null(Game.Find("TowerRange"));
        Place(seer, 5, 2);
        Run("press 5.5 2.5", "point 0.5 7.5", "wait 0.1");
        Assert.NotNull(Game.Find("TowerRange"));
        fight.RemoveTower(seer);
        Run("wait 0.1");
        Assert.Null(Game.Find("TowerRange"));

        Place(archer, 5, 2);
        Run("press 0.5 7.5", "point 5.1 2.9", "wait 0.1");   // up and left of it: the Armored sector
        Host.PressKey(KeyCode.Escape);
        Host.Click(1);
        Run("wait 0.1", "point 0.5 7.5", "rdrag 5.5 2.5 5.5 0.5");
        Assert.Equal(TargetCollector.Priority.LowestHealth, ((ITargetTower)fight.GetTowerIfSpawned(archer)).targeting_priority);
        var sectors = (Image[])typeof(TargetingPopup).GetField("images", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UnityEngine.Object.FindObjectOfType<TargetingPopup>());
        Assert.DoesNotContain(sectors, i => i.enabled);
        NoExceptions();
    }

    // Taking a unit's button to place it ends the aiming of an ability and hides its circle; the
    // fight screen that the player has left hears no more of the lives.
    [Fact]
    public void Placing_ends_ability_aiming_and_a_left_fight_screen_hears_no_lives()
    {
        StartRun();
        Unit archer = Give("Archer"), mire = Give("Mire");
        Place(mire, 9, 2);
        Run("key Space", "wait 0.5", "click Mire/Ability");
        Assert.NotNull(Game.Find("AbilityHighlight"));
        Run("click Archer", "wait 0.1");
        Assert.Null(Game.Find("AbilityHighlight"));

        NextFight();
        var lives = (System.Delegate)typeof(Player).GetField("onLiveLost", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player);
        Assert.All(lives.GetInvocationList(), d => Assert.True(!(d.Target is UnityEngine.Object o) || o != null, d.Method.Name + " of a destroyed object"));
        NoExceptions();
    }
}

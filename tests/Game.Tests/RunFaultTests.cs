// The faults around the run (../shared/gaps.md R1 to R5; a targeted item with no units; a shop
// upgrade at the last level), one short test each: the host's session played in process as a
// player would (Game.Boot + Game.Run).
// Seed 3: the first fight is on Crossing against the Warlord, and the RangerBadge (the targeted item)
// is the third item offered after it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using Xunit;

public class RunFaultTests : Session
{
    /// <summary>After a fight: the item button offering the item, or null.</summary>
    static string Offered(string item) =>
        Enumerable.Range(1, 3).Select(i => $"Item{i}").FirstOrDefault(b => Text("Description/title", Run("hover " + b, "show")) == item);

    /// <summary>Ends the fight (K) and takes the item if offered (given to the unit's button), else
    /// Item1, if items are offered; waits for the next fight.</summary>
    static bool EndFightTaking(string item, string unit_button = "Unit1")
    {
        Run("key Space", "key K", "wait 0.5");
        string button = Text("ItemChoice/Heading") == null ? null : Offered(item);
        if (Text("ItemChoice/Heading") != null) Run($"click {button ?? "Item1"}", "wait 0.1");
        if (Text("ChooseUnit/Heading") != null) Run("click " + unit_button);
        Run("wait 3");
        return button != null;
    }

    // R1: after R the new run has none of the old run's state: its Mason bonus (2 walls each
    // fight, from the Bulwark), the target of the RangerBadge it gave, its bosses in the boss rush.
    [Fact]
    public void A_new_run_keeps_no_bosses_bonuses_or_item_targets_of_the_last()
    {
        StartRun(3);
        Run("key G");
        Buy("Bulwark");
        Buy("Zapper");
        Assert.True(EndFightTaking("RangerBadge", "Unit2"));
        Assert.Equal(4f, player.unit_list.Single(u => u.name == "Zapper").range.value, 3);
        Assert.Equal(2, GameManager.encounter_count);

        Run("key R", "wait 2");
        Assert.Equal(1, GameManager.encounter_count);
        Assert.Equal(0, fight.walls);
        Run("key G");
        Unit zapper = Buy("Zapper");
        bool badge = false;
        var bosses = new List<string>();
        while (GameManager.encounter_count < GameManager.final_encounter)
        {
            bosses.Add(fight.fight_info.boss.info.name);
            badge |= EndFightTaking("RangerBadge");
        }
        Assert.True(badge, "the RangerBadge is taken again");
        Assert.Equal(4f, zapper.range.value, 3);
        Assert.Equal(bosses.Count, fight.fight_info.spawns.waves_to_spawn.Count);
        NoExceptions();
    }

    // R2: leaving a fight paused (here with R) loads the next fight.
    [Fact]
    public void Restarting_a_paused_fight_loads_the_new_run()
    {
        StartRun(3);
        Run("key Space", "wait 1", "click Pause", "key R", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Singleton<FightManager>.has_instance && fight.fight_info != null && !fight.is_fight_started, "the new run's fight is loaded");
        Assert.Equal("Start Fight", Text("NextWave"));
        NoExceptions();
    }

    // R4: a unit that loses an alignment loses that alignment's unit bonus. The RangerBadge makes
    // the Zapper a Ranger beside the Archer (Ranger 2: +0.5 range); selling the badge takes both back.
    [Fact]
    public void Selling_the_item_that_gave_an_alignment_takes_its_unit_bonus_back()
    {
        StartRun(3);
        Run("key G");
        Unit archer = Buy("Archer"), zapper = Buy("Zapper");
        Assert.True(EndFightTaking("RangerBadge", "Unit2"));
        Assert.Equal((3.5f, 4.5f), (archer.range.value, zapper.range.value));
        Run("click Inventory/Item");
        Assert.Empty(player.items);
        Assert.Equal((3f, 3f), (archer.range.value, zapper.range.value));
        NoExceptions();
    }

    // R3: a Treasurer pays interest when a fight ends, a gold for each 10 gold held (up to 50)
    // and the rest below 10 as silver: 37 gold and 0 silver give 3 gold and 7 silver.
    [Fact]
    public void A_Treasurer_pays_interest_when_a_fight_ends()
    {
        StartRun(3);
        Give("Treasurer");
        Run("key Space", "wait 0.1");   // the first wave pays income
        player.AddGold(37 - player.gold, -player.silver);
        Run("key K", "wait 0.5");
        Assert.Equal((40, 7), (player.gold, player.silver));
        NoExceptions();
    }

    // R5: an enemy the Archer kills paints the Archer's colour on the paint layer (screen and
    // world coordinates are the same in the stand-in, so on its first block), and its drops go once
    // they have painted.
    [Fact]
    public void A_dying_enemy_paints_the_paint_layer()
    {
        StartRun(3);
        Unit archer = Give("Archer");
        Place(archer, 5, 2);
        Run("click NextWave", "wait 20");
        Assert.True(archer.tracker.kills.value > 0, "the Archer kills");
        var sprites = (Array)typeof(ImageDrawer).GetProperty("sprites", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Singleton<ImageDrawer>.instance);
        var block = (Texture2D)Make.Get(sprites.GetValue(0, 0), "texture");
        Assert.Contains(archer.color, Enumerable.Range(0, 30 * 30).Select(i => block.GetPixel(i % 30, i / 30)));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<PaintParticles>(), p => p.transform.parent == null);
        NoExceptions();
    }

    // A targeted item taken with no unit to give it to: the run goes on to the next fight.
    [Fact]
    public void A_targeted_item_taken_with_no_units_lets_the_run_go_on()
    {
        StartRun(3);
        Run("key Space", "key K", "wait 0.5");
        Run("click " + Offered("RangerBadge"), "wait 3");
        Assert.Null(Text("ChooseUnit/Heading"));
        Assert.Equal(2, GameManager.encounter_count);
        Assert.Equal("Start Fight", Text("NextWave"));
        NoExceptions();
    }

    // Upgrading the shop at its last level (after 2, 6, 12, 20 gold) takes no gold.
    [Fact]
    public void Upgrading_the_shop_at_its_last_level_takes_no_gold()
    {
        StartRun(3);
        Run("key G", "click UpgradeShop", "click UpgradeShop", "click UpgradeShop", "click UpgradeShop");
        Assert.True(GameManager.shop.is_max);
        int gold = Gold();
        Run("click UpgradeShop");
        Assert.Equal(gold, Gold());
        Assert.Equal("15%", Text("Odds/tier5"));
        NoExceptions();
    }
}

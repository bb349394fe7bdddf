// The demo content's items: Item assets whose unit and game bonus objects are always present
// (Player.AddItem reads .buff on both), one of them targeted (it buffs a unit the player picks).
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    public static class ItemSet
    {
        public static List<Item> Build(BuffSet b) => new List<Item>
        {
            MakeItem("WarDrum", "Every unit attacks 15% faster.",
                unit_bonus: AlignmentSet.MakeUnitBonus(0, AlignmentSet.Everyone(),
                    BuffSet.Bonus("WarDrumBonus", BuffSet.Stat("WarDrumSpeed", "is_attack_speed_buff", new Modifier(0f, 0.15f))))),
            MakeItem("GoldenIdol", "+1 income.",
                game_bonus: AlignmentSet.MakeGameBonus(0, Make.Asset<IncomeGameBonus>("GoldenIdolIncome", "modifier", new Modifier(1f, 0f)))),
            MakeItem("AegisCharm", "1 shield from the next fight; Clerics +20% strength.",
                unit_bonus: AlignmentSet.MakeUnitBonus(0, AlignmentSet.Matching(Alignment.Type.Cleric),
                    BuffSet.Bonus("AegisCharmBonus", BuffSet.Stat("AegisCharmStrength", "is_strength", new Modifier(0f, 0.2f)))),
                game_bonus: AlignmentSet.MakeGameBonus(0, Make.Asset<GainShieldsGameBonus>("AegisCharmShield", "count", 1))),
            MakeItem("VenomVial", "Every tower's hits poison.",
                unit_bonus: AlignmentSet.MakeUnitBonus(0, AlignmentSet.Everyone(),
                    BuffSet.Bonus("VenomVialBonus", Make.Asset<AddOnHitBuffEffect>("VenomVialOnHit", "on_hit", b.apply_poison)))),
            MakeItem("RangerBadge", "Pick a unit: it becomes a Ranger and gains +1 range.",
                target: b.ranger_badge),
        };

        /// <summary>An item; a bonus left out is an empty one (rank 0, no buff), as Unity would hold it.</summary>
        public static Item MakeItem(string name, string description, UnitBonus unit_bonus = null, GameBonus game_bonus = null,
            UnitBuffController target = null) =>
            Make.Asset<Item>(name,
                "_name", name,
                "_description", description,
                "_icon", null,
                "_target_unit_buff", target,
                "_unit_bonus", unit_bonus ?? AlignmentSet.MakeUnitBonus(0, AlignmentSet.Everyone(), null),
                "_game_bonus", game_bonus ?? AlignmentSet.MakeGameBonus(0, null));
    }
}

// The demo content's Alignments asset: an entry for every Alignment.Type a demo unit has or gains
// (GameManager.alignments throws on a type without one), some with unit bonuses (stat buffs for matching units) and some with game
// bonuses (income, walls, shields, banish, enemy and unit buffs at encounter start).
using System.Collections.Generic;
using UnityEngine;
using A = Alignment.Type;

namespace GameHost
{
    public static class AlignmentSet
    {
        public static Alignments Build(BuffSet b)
        {
            var types = new List<A>();
            var entries = new List<Alignment>();
            void Add(A type, Color color, string description, List<UnitBonus> unit_bonuses = null, List<GameBonus> game_bonuses = null)
            {
                types.Add(type);
                entries.Add(Make.New<Alignment>(
                    "_type", type,
                    "_name", type.ToString(),
                    "_color", color,
                    "_icon", null,
                    "_unit_bonuses", unit_bonuses ?? new List<UnitBonus>(),
                    "_game_bonuses", game_bonuses ?? new List<GameBonus>(),
                    "_description", description));
            }

            Add(A.Ranger, new Color(0.35f, 0.75f, 0.3f), "2: Rangers +0.5 range. 4: Rangers +1 range and +20% attack speed.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Matching(A.Ranger), BuffSet.Bonus("Ranger2", BuffSet.Stat("Ranger2Range", "is_range_buff", new Modifier(0.5f, 0f)))),
                    MakeUnitBonus(4, Matching(A.Ranger), BuffSet.Bonus("Ranger4",
                        BuffSet.Stat("Ranger4Range", "is_range_buff", new Modifier(1f, 0f)),
                        BuffSet.Stat("Ranger4Speed", "is_attack_speed_buff", new Modifier(0f, 0.2f)))) });
            Add(A.Mage, new Color(0.4f, 0.6f, 1f), "2: Mages +25% strength. 4: Mages +50% strength.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Matching(A.Mage), BuffSet.Bonus("Mage2", BuffSet.Stat("Mage2Strength", "is_strength", new Modifier(0f, 0.25f)))),
                    MakeUnitBonus(4, Matching(A.Mage), BuffSet.Bonus("Mage4", BuffSet.Stat("Mage4Strength", "is_strength", new Modifier(0f, 0.5f)))) });
            Add(A.Bomber, new Color(0.9f, 0.45f, 0.15f), "2: Bombers +25% area. 4: Bombers +50% area.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Matching(A.Bomber), BuffSet.Bonus("Bomber2", BuffSet.Stat("Bomber2Area", "is_aoe", new Modifier(0f, 0.25f)))),
                    MakeUnitBonus(4, Matching(A.Bomber), BuffSet.Bonus("Bomber4", BuffSet.Stat("Bomber4Area", "is_aoe", new Modifier(0f, 0.5f)))) });
            Add(A.Berserker, new Color(0.8f, 0.25f, 0.2f), "2: Berserkers +25% attack speed. 3: Berserkers +25% strength.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Matching(A.Berserker), BuffSet.Bonus("Berserker2", BuffSet.Stat("Berserker2Speed", "is_attack_speed_buff", new Modifier(0f, 0.25f)))),
                    MakeUnitBonus(3, Matching(A.Berserker), BuffSet.Bonus("Berserker3", BuffSet.Stat("Berserker3Strength", "is_strength", new Modifier(0f, 0.25f)))) });
            Add(A.Assassin, new Color(0.25f, 0.25f, 0.3f), "2: Assassins +10% crit chance and +50% crit damage.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Matching(A.Assassin), BuffSet.Bonus("Assassin2",
                        BuffSet.Stat("Assassin2Crit", "is_crit_chance", new Modifier(0.1f, 0f)),
                        BuffSet.Stat("Assassin2CritDamage", "is_crit_damage", new Modifier(0.5f, 0f)))) });
            Add(A.Alchemist, new Color(0.3f, 0.7f, 0.5f), "2: every unit's buffs last 25% longer.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Everyone(), BuffSet.Bonus("Alchemist2", BuffSet.Stat("Alchemist2Duration", "is_duration", new Modifier(0f, 0.25f)))) });
            Add(A.Enchanter, new Color(0.95f, 0.85f, 0.4f), "2: every unit's abilities cool down 15% faster.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Everyone(), BuffSet.Bonus("Enchanter2", Make.Asset<GainExtraAbilityChargeEffect>("Enchanter2Cooldown", "cdr", 0.15f))) });
            Add(A.Saboteur, new Color(0.55f, 0.5f, 0.35f), "2: traps last 50% longer.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Everyone(), BuffSet.Bonus("Saboteur2", BuffSet.Stat("Saboteur2Traps", "is_trap_duration", new Modifier(0f, 0.5f)))) });
            Add(A.Sorcerer, new Color(0.5f, 0.4f, 1f), "2: Sorcerers ignore 3 armor. 3: enemies reaching the goal have a 15% chance to be banished.",
                new List<UnitBonus> {
                    MakeUnitBonus(2, Matching(A.Sorcerer), BuffSet.Bonus("Sorcerer2",
                        Make.Asset<ArmorPenBuffEffect>("Sorcerer2ArmorPen", "flat_modifier", new Modifier(3f, 0f), "percent_modifier", new Modifier(0f, 0f)))) },
                new List<GameBonus> {
                    MakeGameBonus(3, Make.Asset<PlayerBainshBonus>("Sorcerer3Banish", "modifier", new Modifier(0.15f, 0f))) });
            Add(A.Merchant, new Color(1f, 0.8f, 0.1f), "1: +1 income. 2: +1 more income.",
                null,
                new List<GameBonus> {
                    MakeGameBonus(1, Make.Asset<IncomeGameBonus>("Merchant1Income", "modifier", new Modifier(1f, 0f))),
                    MakeGameBonus(2, Make.Asset<IncomeGameBonus>("Merchant2Income", "modifier", new Modifier(1f, 0f))) });
            Add(A.Mason, new Color(0.6f, 0.6f, 0.6f), "1: 2 extra walls each encounter.",
                null,
                new List<GameBonus> { MakeGameBonus(1, Make.Asset<GainWalls>("Mason1Walls", "count", 2)) });
            Add(A.Cleric, new Color(0.95f, 0.95f, 0.8f), "2: 1 shield (from the next fight). 3: 1 more shield.",
                null,
                new List<GameBonus> {
                    MakeGameBonus(2, Make.Asset<GainShieldsGameBonus>("Cleric2Shield", "count", 1)),
                    MakeGameBonus(3, Make.Asset<GainShieldsGameBonus>("Cleric3Shield", "count", 1)) });
            Add(A.Wither, new Color(0.55f, 0.2f, 0.6f), "2: every enemy is 10% slower.",
                null,
                new List<GameBonus> { MakeGameBonus(2, Make.Asset<BuffEnemies>("Wither2Weaken", "enemy_buff", b.weaken)) });
            Add(A.Tactician, new Color(0.75f, 0.15f, 0.15f), "2: a random Tactician gets +50% strength each fight. 3: every unit +10% attack speed.",
                new List<UnitBonus> {
                    MakeUnitBonus(3, Everyone(), BuffSet.Bonus("Tactician3", BuffSet.Stat("Tactician3Speed", "is_attack_speed_buff", new Modifier(0f, 0.1f)))) },
                new List<GameBonus> {
                    MakeGameBonus(2, Make.Asset<BuffRandomUnitAtBegin>("Tactician2Inspire", "condition", Matching(A.Tactician), "buff", b.inspired)) });
            Add(A.Conduit, new Color(0.2f, 0.9f, 0.7f), "A Conduit bonds the nearest other tower: a gate between them hits what crosses it.");

            return Make.Asset<Alignments>("Alignments", "possible_alignments", types, "alignments", entries);
        }

        /// <summary>Units that have the type.</summary>
        public static UnitCondition Matching(A type) => Make.New<UnitCondition>(
            "is_alignment_match_checked", true, "is_all_match_required", false, "is_alignment_reject_checked", false,
            "match_types", new List<A> { type }, "reject_types", new List<A>());

        /// <summary>Every unit (all checks off).</summary>
        public static UnitCondition Everyone() => Make.New<UnitCondition>(
            "is_alignment_match_checked", false, "is_all_match_required", false, "is_alignment_reject_checked", false,
            "match_types", new List<A>(), "reject_types", new List<A>());

        public static UnitBonus MakeUnitBonus(int rank, UnitCondition condition, BonusBuffController buff) =>
            Make.New<UnitBonus>("_rank", rank, "_condition", condition, "_buff", buff);

        public static GameBonus MakeGameBonus(int rank, GameBonusEffect buff) =>
            Make.New<GameBonus>("_rank", rank, "_buff", buff);
    }
}

// The demo content's unit abilities: AbilityController assets holding effects from the targeted
// and untargeted families, with the VFX circle where an effect draws one.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    public static class AbilitySet
    {
        /// <summary>Every ability controller, by the ability's player-facing name.</summary>
        public static Dictionary<string, AbilityController> Build(BuffSet b)
        {
            var a = new Dictionary<string, AbilityController>();
            UnitScalingEffect circle = Attacks.explosion;   // the VFX circle; Towers.Build makes it

            // Untargeted: act around the caster's tower.
            a["Volley"] = Controller("Volley", false, 0f,
                Effect<BonusAttackAbilityEffect>("VolleyAttacks", "attacks", 3));
            a["DoubleTap"] = Controller("DoubleTap", false, 0f,
                Effect<BonusAttackAbilityEffect>("DoubleTapAttacks", "attacks", 2));
            a["FanOfKnives"] = Controller("FanOfKnives", false, 0f,
                Effect<AttackAllInRange>("FanOfKnivesAll"));
            a["BattleCry"] = Controller("BattleCry", false, 0f,
                Effect<BuffNearby>("BattleCryRally", "buff", b.rally, "is_self", true));
            a["Rage"] = Controller("Rage", false, 0f,
                Effect<BuffUnitAbilityEffect>("RageFrenzy", "buff", b.frenzy),
                Effect<BuffUnitAbilityEffect>("RageExhaustion", "buff", b.exhaustion));
            a["VenomEdge"] = Controller("VenomEdge", false, 0f,
                Effect<BuffUnitAbilityEffect>("VenomEdgeBuff", "buff", b.venom_edge));
            a["MeteorShower"] = Controller("MeteorShower", false, 0f,
                Effect<BombSweepMapAbilityEffect>("MeteorShowerBombs",
                    "bomb", circle, "bomb_count", 8, "time_between_bombs", 0.15f, "radius", 0.8f,
                    "damage_formula", Formula(5f, 1f)));
            a["Foresight"] = Controller("Foresight", false, 0f,
                Effect<RefreshShopAbilityEffect>("ForesightRefresh", "is_from_list", false));

            // Targeted: act on a circle around the cast point.
            a["Thunderclap"] = Controller("Thunderclap", true, 1.5f,
                CircleAttack("ThunderclapCircle", circle, Formula(5f, 1f)),
                Effect<ChangeChanceAbilityEffect>("ThunderclapStunChance",
                    "chance", b.stun_chance, "new_chance", 1f, "length", 4f));
            a["CarpetBomb"] = Controller("CarpetBomb", true, 1.5f,
                Effect<BombDropAbilityEffect>("CarpetBombDrop",
                    "bomb", circle, "bomb_count", 4, "time_between_bombs", 0.25f, "bomb_size", 0.75f,
                    "after_spawn_bomb_delay", 0.4f, "damage_formula", Formula(4f, 0.8f)));
            a["FrostNova"] = Controller("FrostNova", true, 2f,
                Effect<BuffCircle>("FrostNovaChill", "buff", b.chill));
            a["Hex"] = Controller("Hex", true, 1.5f,
                Effect<BuffCircle>("HexShred", "buff", b.shred),
                Effect<BuffCircle>("HexPoison", "buff", b.poison));
            a["PlagueShot"] = Controller("PlagueShot", true, 1f,
                CircleAttack("PlagueShotCircle", circle, Formula(2f, 0.5f), b.apply_poison));
            a["Empower"] = Controller("Empower", true, 1.5f,
                Effect<UnitBuffCircleEffect>("EmpowerAllies", "buff", b.empower, "is_self", true));
            a["Overcharge"] = Controller("Overcharge", true, 1.25f,
                CircleAttack("OverchargeCircle", circle, Formula(10f, 2f)),
                Effect<BuffUnitAbilityEffect>("OverchargeRecoil", "buff", b.recoil));
            Make.Set(a["Overcharge"], "damage_modifier", DamageMods(b.vs_boss));
            a["Quake"] = Controller("Quake", true, 2f,
                Effect<BuffCircle>("QuakeStun", "buff", b.stun),
                CircleAttack("QuakeCircle", circle, Formula(0f, 0.5f), b.apply_shred));
            a["PayDay"] = Controller("PayDay", true, 1.5f,
                Make.Asset<GoldScalingCircleAttack>("PayDayCircle",
                    "effect", circle, "on_hit_effects", OnHits(), "formula", Formula(5f, 0.05f)),
                Effect<StealGoldAbilityEffect>("PayDaySteal", "gold_per_target", 0, "silver_per_target", 2));
            return a;
        }

        public static AbilityController Controller(string name, bool targeted, float effect_range, params AbilityEffect[] effects) =>
            Make.Asset<AbilityController>(name,
                "_is_targeted", targeted,
                "_effect_range", effect_range,
                "effects", new List<AbilityEffect>(effects),
                "damage_modifier", new DamageModifier(),
                "onUse", new UseAbilityEvent());

        public static T Effect<T>(string name, params object[] pairs) where T : AbilityEffect => Make.Asset<T>(name, pairs);

        public static CircleAttackAbilityEffect CircleAttack(string name, UnitScalingEffect circle, Formula formula, params OnHitAttack[] on_hits) =>
            Make.Asset<CircleAttackAbilityEffect>(name, "effect", circle, "on_hit_effects", OnHits(on_hits), "formula", formula);

        /// <summary>damage = base + multiplier × input (strength, for most abilities).</summary>
        public static Formula Formula(float base_amount, float multiplier) =>
            Make.New<Formula>("base_amount", base_amount, "multiplier", multiplier);

        /// <summary>An OnHitEffects list; its runtime list is built by OnAfterDeserialize.</summary>
        public static OnHitEffects OnHits(params OnHitAttack[] attacks) =>
            Make.New<OnHitEffects>("_on_hit_attacks", new List<OnHitAttack>(attacks));

        public static DamageModifier DamageMods(params DamageModEffect[] effects)
        {
            var modifier = new DamageModifier();
            foreach (DamageModEffect e in effects) modifier.AddEffect(e);
            return modifier;
        }
    }
}

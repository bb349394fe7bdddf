// The demo content's unit abilities: AbilityController assets holding effects from the targeted
// and untargeted families, with the VFX circle where an effect draws one, and trigger assets
// (line, object, particles) as persistent listeners on some abilities' use event.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Builds every ability asset at once from a shared BuffSet. The returned dictionary has 31
    /// entries, and each key equals the asset name passed to Controller. Effects that need a buff
    /// read it from `b`, so one buff object can sit in several abilities: `b.frenzy` is in Rage and
    /// Conflux, and `b.empower` is in Empower and Blessing.
    /// </summary>
    public static class AbilitySet
    {
        /// <summary>Every ability controller, by the ability's player-facing name.</summary>
        public static Dictionary<string, AbilityController> Build(BuffSet b)
        {
            // Keys are set with the indexer, so a repeated name would silently replace the earlier
            // controller instead of throwing; every name here is distinct.
            var a = new Dictionary<string, AbilityController>();
            // The field is read once, here, and that one object is handed to every effect below
            // that draws a circle. Build therefore has to run after `Attacks.explosion` is set, or
            // each of those effects keeps the value it had at this moment.
            UnitScalingEffect circle = Attacks.explosion;   // the VFX circle; Towers.Build makes it

            // Untargeted: act around the caster's tower.
            a["Volley"] = Controller("Volley", false, 0f,
                Effect<BonusAttackAbilityEffect>("VolleyAttacks", "attacks", 3));
            // Same shape as Volley, with 2 bonus attacks instead of 3. Untargeted controllers pass
            // 0 as the effect range, except ClusterBomb, Orbit and Starburst further down.
            a["DoubleTap"] = Controller("DoubleTap", false, 0f,
                Effect<BonusAttackAbilityEffect>("DoubleTapAttacks", "attacks", 2));
            // No field pairs are given, so this effect keeps whatever defaults its type has.
            a["FanOfKnives"] = Controller("FanOfKnives", false, 0f,
                Effect<AttackAllInRange>("FanOfKnivesAll"));
            // `is_self` true passes the caster to the nearby buff as well.
            a["BattleCry"] = Controller("BattleCry", false, 0f,
                Effect<BuffNearby>("BattleCryRally", "buff", b.rally, "is_self", true));
            // Two buff effects run from one use: `b.frenzy`, then `b.exhaustion`, in list order.
            a["Rage"] = Controller("Rage", false, 0f,
                Effect<BuffUnitAbilityEffect>("RageFrenzy", "buff", b.frenzy),
                Effect<BuffUnitAbilityEffect>("RageExhaustion", "buff", b.exhaustion));
            a["VenomEdge"] = Controller("VenomEdge", false, 0f,
                Effect<BuffUnitAbilityEffect>("VenomEdgeBuff", "buff", b.venom_edge));
            // 8 bombs at 0.15 s apart leave 7 gaps, so the last bomb comes 1.05 s after the first.
            // Damage uses Formula(5, 1): with an input of 10, 5 + 1 × 10 = 15 per bomb.
            a["MeteorShower"] = Controller("MeteorShower", false, 0f,
                Effect<BombSweepMapAbilityEffect>("MeteorShowerBombs",
                    "bomb", circle, "bomb_count", 8, "time_between_bombs", 0.15f, "radius", 0.8f,
                    "damage_formula", Formula(5f, 1f)));
            // `is_from_list` false is the only setting; the refresh effect's other fields keep
            // their defaults.
            a["Foresight"] = Controller("Foresight", false, 0f,
                Effect<RefreshShopAbilityEffect>("ForesightRefresh", "is_from_list", false));

            // Targeted: act on a circle around the cast point.
            a["Thunderclap"] = Controller("Thunderclap", true, 1.5f,
                CircleAttack("ThunderclapCircle", circle, Formula(5f, 1f)),
                Effect<ChangeChanceAbilityEffect>("ThunderclapStunChance",
                    "chance", b.stun_chance, "new_chance", 1f, "length", 4f));
            // 4 bombs at 0.25 s apart span 0.75 s. Damage is Formula(4, 0.8): an input of 10 gives
            // 4 + 8 = 12.
            a["CarpetBomb"] = Controller("CarpetBomb", true, 1.5f,
                Effect<BombDropAbilityEffect>("CarpetBombDrop",
                    "bomb", circle, "bomb_count", 4, "time_between_bombs", 0.25f, "bomb_size", 0.75f,
                    "after_spawn_bomb_delay", 0.4f, "damage_formula", Formula(4f, 0.8f)));
            // Targeted controllers pass a nonzero effect range: 2 here, 1.5 for most others, and
            // 0.5 for Impale.
            a["FrostNova"] = Controller("FrostNova", true, 2f,
                Effect<BuffCircle>("FrostNovaChill", "buff", b.chill));
            // Two circle buffs from one cast, shred and then poison, applied in list order.
            a["Hex"] = Controller("Hex", true, 1.5f,
                Effect<BuffCircle>("HexShred", "buff", b.shred),
                Effect<BuffCircle>("HexPoison", "buff", b.poison));
            // The on-hit list holds `b.apply_poison`, so the poison rides on the circle attack's
            // hits rather than being a separate effect.
            a["PlagueShot"] = Controller("PlagueShot", true, 1f,
                CircleAttack("PlagueShotCircle", circle, Formula(2f, 0.5f), b.apply_poison));
            // `is_self` true lets the caster's own tower get `b.empower` too.
            a["Empower"] = Controller("Empower", true, 1.5f,
                Effect<UnitBuffCircleEffect>("EmpowerAllies", "buff", b.empower, "is_self", true));
            // Formula(10, 2) with an input of 10 gives 30. The recoil buff is a second effect in
            // the same controller.
            a["Overcharge"] = Controller("Overcharge", true, 1.25f,
                CircleAttack("OverchargeCircle", circle, Formula(10f, 2f)),
                Effect<BuffUnitAbilityEffect>("OverchargeRecoil", "buff", b.recoil));
            // Controller has already given Overcharge an empty DamageModifier. This call swaps it
            // for one holding `b.vs_boss`, so it must come after the controller is made.
            Make.Set(a["Overcharge"], "damage_modifier", DamageMods(b.vs_boss));
            // Formula(0, 0.5) has no base, so the damage is purely scaled: an input of 10 gives 5.
            // The on-hit list adds `b.apply_shred`.
            a["Quake"] = Controller("Quake", true, 2f,
                Effect<BuffCircle>("QuakeStun", "buff", b.stun),
                CircleAttack("QuakeCircle", circle, Formula(0f, 0.5f), b.apply_shred));
            // A GoldScalingCircleAttack is built directly instead of through CircleAttack because
            // it is a different effect type. It still needs the circle, an OnHits list (here
            // empty) and a formula. Formula(5, 0.05) with an input of 100 gives 10.
            a["PayDay"] = Controller("PayDay", true, 1.5f,
                Make.Asset<GoldScalingCircleAttack>("PayDayCircle",
                    "effect", circle, "on_hit_effects", OnHits(), "formula", Formula(5f, 0.05f)),
                Effect<StealGoldAbilityEffect>("PayDaySteal", "gold_per_target", 0, "silver_per_target", 2));

            // More untargeted: tracked enemies, projectiles, other towers, mines, lobs, orbs, buffs, bolts, walls.
            a["Detonate"] = Controller("Detonate", false, 0f,
                Effect<AOEExplodeTracked>("DetonateExplode", "radius", 1f, "effect", circle, "tracker", b.track, "max_hp_percent", 0.2f),
                Effect<ExecuteTrackedEnemies>("DetonateExecute", "effect", b.track));
            // Both effects fire 3 attacks over a 90° arc with the shared projectile. Only the
            // second carries `b.apply_chill`, and the first has no base damage.
            a["Scry"] = Controller("Scry", false, 0f,
                Effect<ScryerOrbs>("ScryOrbs", "projectile_prefab", Attacks.projectile, "on_hits", OnHits(),
                    "attack_count", 3, "arc", 90f, "formula", Formula(0f, 1f)),
                Effect<AttackRandomUnitAbilityEffect>("ScryRandom", "projectile_prefab", Attacks.projectile, "on_hits", OnHits(b.apply_chill),
                    "attack_count", 3, "arc", 90f, "formula", Formula(5f, 0.5f)));
            // Registers the particle trigger's Trigger method on the `onUse` event that Controller
            // created. This must follow the Controller call, since each controller gets its own
            // new UseAbilityEvent.
            Make.Listen(a["Scry"], "onUse", Make.Asset<SpawnParticleEffectTrigger>("ScryParticles", "particles_prefab", Attacks.particles), "Trigger");
            // Three effects run in list order: a bonus attack for nearby units, a trigger of up to
            // 2 in-range abilities, then a 3 s attack storm.
            a["CallToArms"] = Controller("CallToArms", false, 0f,
                Effect<NearbyUnitsBonusAttackAbilityEffect>("CallToArmsNearby"),
                Effect<TriggerAbility>("CallToArmsTrigger", "max_count", 2, "in_range", true),
                Effect<AttackStorm>("CallToArmsStorm", "duration", 3f, "attack_rate", 0.5f));
            // Each mine thrown is the shared `Attacks.mine` object; the throw count is 4.
            a["Minefield"] = Controller("Minefield", false, 0f,
                Effect<Minefield>("MinefieldMines", "throw_count", 4, "mine", Attacks.mine));
            // 2 chains of 3 secondary lobs each, at half damage (ratio 0.5) and radius 0.6. They
            // reuse the shared lob and circle.
            a["ClusterBomb"] = Controller("ClusterBomb", false, 1.5f,
                Effect<ClusterBombEffect>("ClusterBombBlast", "number_of_chains", 2, "number_of_secondary", 3, "spread_distance", 1f,
                    "secondary_lob", Attacks.lob, "secondary_radius", 0.6f, "secondary_damage_ratio", 0.5f, "effect", circle));
            // The orbiting field reuses `Attacks.field`, which Quagmire also uses. Both effects in
            // this controller last 5 s.
            a["Orbit"] = Controller("Orbit", false, 1.5f,
                Effect<SpawnRotatingFieldOnTurret>("OrbitOrbs", "orb", Attacks.field, "orb_projectile", Attacks.projectile, "lifetime", 5f,
                    "orb_attack_speed", 0.5f, "orb_radius", 0.5f, "rotation_speed", 90f, "start_distance", 1f, "distance_growth", 0f),
                Effect<BallAbilityEffect>("OrbitBall", "ball", Attacks.ball, "formula", Formula(0f, 0.5f), "attack_speed", 2f, "lifetime", 5f));
            // Cleric here must be a type with an entry in AlignmentSet, which it is. The random
            // buff reuses `b.rally` on 2 units and leaves out the caster.
            a["Blessing"] = Controller("Blessing", false, 0f,
                Effect<BuffAlignmentEffect>("BlessingClerics", "type", Alignment.Type.Cleric, "buff", b.empower),
                Effect<BuffRandomUnit>("BlessingRandom", "unit_buff", b.rally, "count", 2, "include_self", false));
            // The bolt line asset is made inline and kept only inside this effect, not in the
            // dictionary. The layer mask restricts the bolts to `Attacks.EnemyMask`.
            a["Starburst"] = Controller("Starburst", false, 2.5f,
                Effect<CircleBoltAttack>("StarburstBolts", "number_of_bolts", 8, "strength_ratio", 1f, "layer_mask", Attacks.EnemyMask,
                    "line", Make.Asset<BoltEffectSO>("StarburstLine", "line_prefab", Attacks.bolt_line, "length", 0.25f, "color", Color.white)));
            // The only setting is the projectile, so the remaining fields of the wall attack keep
            // their defaults.
            a["Garrison"] = Controller("Garrison", false, 0f,
                Effect<WallAttack>("GarrisonShots", "projectile", Attacks.projectile));

            // More targeted: a line from the tower, Rangers, banishes, bonds, a field.
            a["Impale"] = Controller("Impale", true, 0.5f,
                Effect<SpikeAttakAbilityEffect>("ImpaleSpikes", "damage", Formula(5f, 1f), "on_hit_effects", OnHits(b.apply_stun)));
            // Same listener pattern as Scry: a line is spawned whenever Impale is used.
            Make.Listen(a["Impale"], "onUse", Make.Asset<SpawnLineTrigger>("ImpaleLine", "line_prefab", Attacks.line_effect), "Trigger");
            // Up to 2 Rangers answer the call. Ranger has an entry in AlignmentSet.
            a["CallTheHunt"] = Controller("CallTheHunt", true, 2f,
                Effect<AlignmentBonusAttackEffect>("CallTheHuntRangers", "type", Alignment.Type.Ranger, "max_targets", 2));
            // Formula(5, 5) gives 55 for an input of 10. The banish runs as a second effect after
            // the damage circle.
            a["Exile"] = Controller("Exile", true, 1.25f,
                Make.Asset<BanishScaleCircleAttack>("ExileCircle", "effect", circle, "on_hit_effects", OnHits(), "formula", Formula(5f, 5f)),
                Effect<BanishCircle>("ExileBanish"));
            // The mark reuses the explosion circle as its spawned object and keeps it for 0.5 s.
            Make.Listen(a["Exile"], "onUse", Make.Asset<SpawnObjectTrigger>("ExileMark", "effect_prefab", circle, "effect_length", 0.5f), "Trigger");
            // Three bond-based effects run in order, and the last one includes the caster in
            // `b.frenzy`.
            a["Conflux"] = Controller("Conflux", true, 1.5f,
                Effect<BondedUnitsAttackEffect>("ConfluxAttacks", "is_single_attack", false),
                Effect<BondedUnitsAttackAbilityEffect>("ConfluxBonus", "count", 1),
                Effect<BuffBondedUnitEffect>("ConfluxFrenzy", "buff", b.frenzy, "include_self", true));
            // The field lasts 5 s and carries `b.mired`.
            a["Quagmire"] = Controller("Quagmire", true, 1.5f,
                Effect<SpawnBuffField>("QuagmireField", "duration", 5f, "field", Attacks.field, "buff", b.mired));
            // The dictionary is the only place these controllers are gathered; callers look them
            // up by name.
            return a;
        }

        /// <summary>
        /// Each call makes a fresh DamageModifier and UseAbilityEvent, so a later Make.Set or
        /// Make.Listen on one controller leaves the others untouched. The effects params array is
        /// copied into a new list, so zero effects gives an empty list rather than null.
        /// </summary>
        public static AbilityController Controller(string name, bool targeted, float effect_range, params AbilityEffect[] effects) =>
            Make.Asset<AbilityController>(name,
                "_is_targeted", targeted,
                "_effect_range", effect_range,
                "effects", new List<AbilityEffect>(effects),
                "damage_modifier", new DamageModifier(),
                "onUse", new UseAbilityEvent());

        /// <summary>
        /// A pass-through that fixes the asset type; the name and the field name/value pairs go to
        /// Make.Asset unchanged.
        /// </summary>
        public static T Effect<T>(string name, params object[] pairs) where T : AbilityEffect => Make.Asset<T>(name, pairs);

        /// <summary>
        /// The on-hit attacks go through OnHits, so a call with none still yields an OnHitEffects
        /// with an empty list.
        /// </summary>
        public static CircleAttackAbilityEffect CircleAttack(string name, UnitScalingEffect circle, Formula formula, params OnHitAttack[] on_hits) =>
            Make.Asset<CircleAttackAbilityEffect>(name, "effect", circle, "on_hit_effects", OnHits(on_hits), "formula", formula);

        /// <summary>damage = base + multiplier × input (strength, for most abilities).</summary>
        public static Formula Formula(float base_amount, float multiplier) =>
            Make.New<Formula>("base_amount", base_amount, "multiplier", multiplier);

        /// <summary>An OnHitEffects list; its runtime list is built by OnAfterDeserialize.</summary>
        public static OnHitEffects OnHits(params OnHitAttack[] attacks) =>
            Make.New<OnHitEffects>("_on_hit_attacks", new List<OnHitAttack>(attacks));

        /// <summary>
        /// Effects are added in argument order. With no arguments the result is a plain new
        /// DamageModifier, the same as Controller's default.
        /// </summary>
        public static DamageModifier DamageMods(params DamageModEffect[] effects)
        {
            // A fresh modifier each call, so no two abilities share one.
            var modifier = new DamageModifier();
            foreach (DamageModEffect e in effects) modifier.AddEffect(e);
            return modifier;
        }
    }
}

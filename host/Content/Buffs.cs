// The demo content's buffs and effects: unit buffs, bonus buffs, enemy buffs, on-hit effects and
// damage modifiers. Plain assets with every serialized field set by name, as the inspector would
// hold them.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    /// <summary>The shared buff and effect assets of one Content, by role.</summary>
    public class BuffSet
    {
        // Enemy buffs (EnemyBuffController).
        public EnemyBuffController chill;       // timed slow
        public EnemyBuffController poison;      // timed, stacking DOT (the source must have a unit)
        public EnemyBuffController shred;       // timed, stacking armor loss
        public EnemyBuffController stun;        // short stun (bosses are immune)
        public EnemyBuffController weaken;      // untimed slow, for the Wither game bonus (Player source)

        // Unit buffs (UnitBuffController).
        public UnitBuffController rally;        // timed: attack speed up (BuffNearby)
        public UnitBuffController frenzy;       // timed: strength and attack speed up (self)
        public UnitBuffController exhaustion;   // timed: silence (self, after Rage)
        public UnitBuffController recoil;       // timed: stun (self, after Overcharge)
        public UnitBuffController empower;      // timed: strength up (UnitBuffCircle)
        public UnitBuffController venom_edge;   // timed: OnHit poison on the caster's tower (fight only)
        public UnitBuffController keen_eye;     // untimed passive: crit chance (safe anywhere)
        public UnitBuffController inspired;     // untimed: strength up, for BuffRandomUnitAtBegin
        public UnitBuffController ranger_badge; // untimed: Ranger alignment and range, a targeted item

        // On-hit effects (OnHitAttack).
        public ApplyBuff apply_chill, apply_poison, apply_shred, apply_stun;
        public ChanceOnHit stun_chance;         // 20% to stun (ChangeChance raises it)
        public ChanceOnHit spark_chance;        // 25% to deal bonus damage
        public DealDamageOnHit spark;           // flat normal damage
        public DealDamageOnHit sting;           // flat true damage, crit capable

        // Damage modifiers (DamageModEffect).
        public BasicDamageModEffect plus_two;        // +2 flat
        public BasicDamageModEffect plus_half;       // +50%
        public ConditionalDamageModEffect vs_elite;  // +50% against elites
        public ConditionalDamageModEffect vs_boss;   // +50% against bosses
        public ConditionalDamageModEffect on_crit;   // +50% more on crits
        public ConditionalDamageModEffect spell_power; // +50% on spell (ability) damage

        // Enemy buffs that towers apply by hitting or attacking, scaling with the tower's unit.
        public EnemyBuffController bleed;       // timed, stacking DOT ticking at the tower's attack speed
        public EnemyBuffController mark;        // timed marker (TrackBuffEffect) with a visual on the enemy
        public EnemyBuffController burn;        // timed DOT from the tower's strength
        public EnemyBuffController corpse;      // timed: an enemy that dies with it explodes
        public EnemyBuffController curse;       // timed, stacking armor loss from the tower's strength
        public ApplyBuff apply_bleed, apply_mark, apply_burn, apply_corpse;

        public static BuffSet Build()
        {
            var b = new BuffSet();

            // ---- enemy buffs
            b.chill = EnemyBuff("Chill", 3f, true, false, 0, false,
                Make.Asset<SpeedEnemyBuffEffect>("ChillSpeed", "modifier", new Modifier(0f, -0.35f)));
            b.poison = EnemyBuff("Poison", 4f, true, true, 5, true,
                Make.Asset<DOTEnemyBuffEffect>("PoisonDOT", "damage_per_second", 4f, "ticks_per_second", 2));
            b.shred = EnemyBuff("Shred", 5f, true, true, 3, true,
                Make.Asset<ReduceArmorEnemyBuffEffect>("ShredArmor", "modifier", new Modifier(-2f, 0f)));
            b.stun = EnemyBuff("Stun", 0.75f, true, false, 0, false,
                Make.Asset<StunEnemyBuffEffect>("StunEnemy"));
            b.weaken = EnemyBuff("Weaken", 0f, true, false, 0, false,
                Make.Asset<SpeedEnemyBuffEffect>("WeakenSpeed", "modifier", new Modifier(0f, -0.1f)));

            // ---- on-hit effects
            b.apply_chill = Make.Asset<ApplyBuff>("ApplyChill", "buff", b.chill);
            b.apply_poison = Make.Asset<ApplyBuff>("ApplyPoison", "buff", b.poison);
            b.apply_shred = Make.Asset<ApplyBuff>("ApplyShred", "buff", b.shred);
            b.apply_stun = Make.Asset<ApplyBuff>("ApplyStun", "buff", b.stun);
            b.spark = Make.Asset<DealDamageOnHit>("Spark", "type", Damage.Type.Normal, "amount", 5f, "is_crit_capable", false);
            b.sting = Make.Asset<DealDamageOnHit>("Sting", "type", Damage.Type.True, "amount", 3f, "is_crit_capable", true);
            b.stun_chance = Make.Asset<ChanceOnHit>("StunChance", "chance", new Chance(0.2f),
                "child_triggers", new List<OnHitAttack> { b.apply_stun });
            b.spark_chance = Make.Asset<ChanceOnHit>("SparkChance", "chance", new Chance(0.25f),
                "child_triggers", new List<OnHitAttack> { b.spark });

            // ---- unit buffs
            b.rally = UnitBuff("Rally", 5f, true,
                Stat("RallySpeed", "is_attack_speed_buff", new Modifier(0f, 0.5f)));
            b.frenzy = UnitBuff("Frenzy", 5f, true,
                Stat("FrenzyStrength", "is_strength", new Modifier(0f, 0.5f)),
                Stat("FrenzySpeed", "is_attack_speed_buff", new Modifier(0f, 0.5f)));
            b.exhaustion = UnitBuff("Exhaustion", 5f, true, Make.Asset<SilenceUnitBuffEffect>("Silence"));
            b.recoil = UnitBuff("Recoil", 1.5f, true, Make.Asset<StunUnitBuffEffect>("Stun"));
            b.empower = UnitBuff("Empower", 6f, true,
                Stat("EmpowerStrength", "is_strength", new Modifier(0f, 0.3f)));
            b.venom_edge = UnitBuff("VenomEdge", 6f, true,
                Make.Asset<OnHitBuffEffect>("VenomOnHit", "on_hit", b.apply_poison));
            b.keen_eye = UnitBuff("KeenEye", 0f, false,
                Stat("KeenEyeCrit", "is_crit_chance", new Modifier(0.1f, 0f)));
            b.inspired = UnitBuff("Inspired", 0f, false,
                Stat("InspiredStrength", "is_strength", new Modifier(0f, 0.5f)));
            b.ranger_badge = UnitBuff("RangerBadge", 0f, false,
                Make.Asset<AlignmentBuffEffect>("GainRanger", "type", Alignment.Type.Ranger),
                Stat("BadgeRange", "is_range_buff", new Modifier(1f, 0f)));

            // ---- damage modifiers
            b.plus_two = Make.Asset<BasicDamageModEffect>("PlusTwo", "_modifier", new Modifier(2f, 0f));
            b.plus_half = Make.Asset<BasicDamageModEffect>("PlusHalf", "_modifier", new Modifier(0f, 0.5f));
            b.vs_elite = Make.Asset<ConditionalDamageModEffect>("VsElite", "child", b.plus_half,
                "is_enemy_type", true, "enemy_tier", Enemy.Tier.Elite);
            b.vs_boss = Make.Asset<ConditionalDamageModEffect>("VsBoss", "child", b.plus_half,
                "is_enemy_type", true, "enemy_tier", Enemy.Tier.Boss);
            b.on_crit = Make.Asset<ConditionalDamageModEffect>("OnCrit", "child", b.plus_half,
                "is_crit_checked", true, "is_crit", true);
            b.spell_power = Make.Asset<ConditionalDamageModEffect>("SpellPower", "child", b.plus_half,
                "is_source_type", true, "source_type", Damage.SourceType.Spell);

            // ---- enemy buffs applied by towers
            b.bleed = EnemyBuff("Bleed", 4f, true, true, 5, true,
                Make.Asset<ASScalingDOTEnemyBuffEffect>("BleedDOT", "strength_scale_factor", 0.1f));
            GameObject marker = Make.Prefab("Mark Visual");
            Make.Child<SpriteRenderer>(marker, "Sprite");
            b.mark = EnemyBuff("Mark", 6f, true, false, 0, false, Make.Asset<TrackBuffEffect>("MarkTrack"));
            ((List<EnemyBuffEffect>)Make.Get(b.mark, "effects")).Add(Make.Asset<ApplyVisualBuffEffect>("MarkVisual", "visual", marker));
            b.burn = EnemyBuff("Burn", 3f, true, false, 0, true,
                Make.Asset<ScalingDOTEnemyBuffEffect>("BurnDOT", "strength_scale_factor", 0.25f, "ticks_per_second", 2));
            b.corpse = EnemyBuff("Corpse Explosion", 3f, true, false, 0, false,
                Make.Asset<OnDeathExplodeBuffEffect>("CorpseExplode", "effect", Attacks.explosion, "size", 1f,
                    "health_scale_factor", 0.2f, "strength_scale_factor", 0.5f));
            b.curse = EnemyBuff("Curse", 4f, true, true, 5, true,
                Make.Asset<ScalingReduceArmorEnemyBuffEffect>("CurseArmor", "ratio", 0.5f));
            b.apply_bleed = Make.Asset<ApplyBuff>("ApplyBleed", "buff", b.bleed);
            b.apply_mark = Make.Asset<ApplyBuff>("ApplyMark", "buff", b.mark);
            b.apply_burn = Make.Asset<ApplyBuff>("ApplyBurn", "buff", b.burn);
            b.apply_corpse = Make.Asset<ApplyBuff>("ApplyCorpse", "buff", b.corpse);
            return b;
        }

        // ---- makers

        /// <summary>A ModifierBuffEffect on the one stat named by its flag.</summary>
        public static ModifierBuffEffect Stat(string name, string flag, Modifier modifier) =>
            Make.Asset<ModifierBuffEffect>(name, flag, true, "modifier", modifier);

        /// <summary>An enemy buff: timed when duration > 0 (× the source's buff_duration), else until removed.</summary>
        public static EnemyBuffController EnemyBuff(string name, float duration, bool unique, bool stack,
            int max_stacks, bool refresh, EnemyBuffEffect effect) =>
            Make.Asset<EnemyBuffController>(name,
                "effects", new List<EnemyBuffEffect> { effect },
                "_duration", duration,
                "is_unique", unique,
                "can_stack", stack,
                "refreshes_on_new_stack", refresh,
                "max_stacks", max_stacks,
                "has_incremental_falloff", false,
                "onApply", new ApplyEnemyBuffEvent());

        /// <summary>
        /// A unit buff: timed when duration > 0, else until removed. Unique ones refresh instead of
        /// piling up on a unit.
        /// </summary>
        public static UnitBuffController UnitBuff(string name, float duration, bool unique, params UnitBuffEffect[] effects) =>
            Make.Asset<UnitBuffController>(name,
                "effects", new List<UnitBuffEffect>(effects),
                "_duration", duration,
                "is_unique", unique,
                "can_stack", false,
                "refreshes_on_new_stack", false,
                "max_stacks", 0,
                "has_incremental_falloff", false,
                "onApply", new ApplyUnitBuffEvent());

        /// <summary>
        /// Untimed speed change on enemies, attack-speed change on units. Each call makes a new
        /// asset: controllers keep their applications per asset and some users clear them all
        /// (BeaconAI, VultureAI), so users do not share one.
        /// </summary>
        public static EnemyBuffController EnemySpeed(string name, float multi) =>
            EnemyBuff(name, 0f, false, false, 0, false,
                Make.Asset<SpeedEnemyBuffEffect>(name + " Effect", "modifier", new Modifier(0f, multi)));

        public static UnitBuffController UnitAttackSpeed(string name, float multi) =>
            UnitBuff(name, 0f, false, Stat(name + " Effect", "is_attack_speed_buff", new Modifier(0f, multi)));

        public static BonusBuffController Bonus(string name, params UnitBuffEffect[] effects) =>
            Make.Asset<BonusBuffController>(name, "effects", new List<UnitBuffEffect>(effects));
    }
}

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

        // Unit buffs of units' passives, of their towers while placed (base_active_buff, the Witch's
        // hex on other towers) and of the Merchant bonus.
        public UnitBuffController masonry;      // Bulwark: 1 wall when its tower is placed
        public UnitBuffController conduit_bond; // Stormcaller, Linker: bonds the nearest non-Conduit tower through a gate
        public UnitBuffController boon;         // Prism: its bonded towers' hits strike again with its strength
        public UnitBuffController quick_draw;   // Hunter: 15% to attack again at once
        public UnitBuffController catalyst;     // Splitter: 25% for an enemy buff it applies to land twice
        public UnitBuffController blast_radius; // Grenadier: +1% area per strength
        public UnitBuffController rearm;        // Trapper: 25% for a mine to rearm
        public UnitBuffController bloodlust;    // Quaker: +5% strength a kill, for the fight
        public UnitBuffController oblivion;     // Orbweaver: a kill shreds armor around it and may banish
        public UnitBuffController gilded;       // timed: strength up, for the Merchant bonus on each gain of gold
        public UnitBuffController bounty;       // Oracle's tower: 1 silver for each enemy that dies while it stands
        public UnitBuffController frost_arrows; // Hunter's tower: its hits chill
        public UnitBuffController vantage;      // Ricochet's tower: crit per wall beside it
        public UnitBuffController spellsling;   // Pulsar's tower: casting fires 3 magic missiles
        public UnitBuffController death_bolts;  // Splitter's tower: a kill fires 2 magic missiles
        public UnitBuffController blood_pact;   // Witch: the towers it hexes share its crit (timed)

        // On-hit effects and damage modifiers of the units above.
        public ChanceOnHit banish_chance;       // Prism: 10% to banish
        public CullOnHit cull;                  // Reaper: executes below 15% health
        public DealAreaDamageOnHit splash;      // Hunter: a quarter of the damage around the target
        public DealCurrentHealthDamageOnHit erode; // Orbweaver: 5% of current health
        public DealMaxHPDamageOnHit crush;      // Quaker: 2% of max health
        public DelayedAOEHitAttack aftershock;  // Trapper: a blast a second later
        public DistanceBonusDamageOnHit long_shot; // Ricochet: +10% a tile of distance
        public OnCritAttackEffect lucky_coin;   // Treasurer: crits pay 1 silver
        public SpawnFieldOnHit mire;            // Grenadier: a slowing field where it hits
        public TriggerConduitAttacksOnHit conduit_strike; // Stormcaller: bonded towers attack its target
        public BanishDamageModEffect per_banish; // Stormcaller: +10% a banish this fight
        public DistanceDamageModifier far_shot; // Splitter: +25% beyond 2 tiles

        // The abilities' own: the Mire's field.
        public EnemyBuffController mired;       // untimed slow, removed when the enemy leaves the field

        // Enemy buffs that towers apply by hitting or attacking, scaling with the tower's unit.
        public EnemyBuffController bleed;       // timed, stacking DOT ticking at the tower's attack speed
        public EnemyBuffController mark;        // timed marker with a visual on the enemy (Hunter, Stalker)
        public TrackBuffEffect track;           // the marked enemies, read by the Stalker's ExplodeTracked and ExecuteTracked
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

            // ---- passives, tower buffs, their on-hits and damage modifiers
            b.masonry = UnitBuff("Masonry", 0f, false, Make.Asset<AddWallsOnTowerEffect>("MasonryWalls", "count", 1));
            b.conduit_bond = UnitBuff("ConduitBond", 0f, false,
                Make.Asset<BondWithNonConduitEffect>("NonConduitBond", "conduit_gate", Attacks.conduit_gate, "conduit_damage", 10f));
            b.boon = UnitBuff("Boon", 0f, false, Make.Asset<BoongiverBuffEffect>("Boongiver", "onTrigger", new AttackEnemyEvent()));
            b.quick_draw = UnitBuff("QuickDraw", 0f, false, Make.Asset<ResetAttackTimerBuffEffect>("QuickDrawReset", "chance", 0.15f));
            b.catalyst = UnitBuff("Catalyst", 0f, false, Make.Asset<AddExtraStackBuffEffect>("CatalystStack", "chance", 0.25f));
            b.blast_radius = UnitBuff("BlastRadius", 0f, false,
                Make.Asset<ScalingStatBuffEffect>("AreaPerStrength", "is_aoe", true, "modifier", new Modifier(0f, 0.01f)));
            b.rearm = UnitBuff("Rearm", 0f, false, Make.Asset<TrapRearmBuffEffect>("RearmChance", "modifier", new Modifier(0.25f, 0f)));
            b.bloodlust = UnitBuff("Bloodlust", 0f, false, Make.Asset<StackBuffOnTakedownBuffEffect>("BloodlustOnKill",
                "is_single_encounter", true, "buff", UnitBuff("BloodlustStack", 0f, false, Stat("BloodlustStrength", "is_strength", new Modifier(0f, 0.05f)))));
            b.oblivion = UnitBuff("Oblivion", 0f, false, Make.Asset<OnKillBanishArmorShredBuffEffect>("OblivionOnKill",
                "banish_chance", 0.1f, "armor_shred", new Modifier(-2f, 0f), "radius", 1f, "effect", Attacks.explosion));
            b.bounty = UnitBuff("Bounty", 0f, false, Make.Asset<OnEnemyDieGainGoldBuffEffect>("BountySilver", "gold", 0, "silver", 1));
            b.gilded = UnitBuff("Gilded", 5f, true, Stat("GildedStrength", "is_strength", new Modifier(0f, 0.2f)));
            b.frost_arrows = UnitBuff("FrostArrows", 0f, false, Make.Asset<AddBuffOnHitBuffEffect>("FrostArrowsOnHit", "enemy_buff", b.chill));
            b.vantage = UnitBuff("Vantage", 0f, false, Make.Asset<CritPerAdjacentWall>("VantageCrit",
                "chance_per_wall", new Modifier(0.1f, 0f), "damage_per_wall", new Modifier(0.25f, 0f)));
            b.spellsling = UnitBuff("Spellsling", 0f, false,
                Make.Asset<OnAbilityUseFireMagicMissleBuffEffect>("SpellslingMissiles", "projectile", Attacks.projectile, "amount", 3));
            b.death_bolts = UnitBuff("DeathBolts", 0f, false,
                Make.Asset<OnKillUseFireMagicMissleBuffEffect>("DeathBoltsMissiles", "projectile", Attacks.projectile, "amount", 2));
            b.blood_pact = UnitBuff("BloodPact", 3f, true, Make.Asset<ShareCritBuffEffect>("BloodPactCrit", "ratio", 1f));

            b.banish_chance = Make.Asset<ChanceOnHit>("BanishChance", "chance", new Chance(0.1f),
                "child_triggers", new List<OnHitAttack> { Make.Asset<BanishOnHit>("Banish") });
            b.cull = Make.Asset<CullOnHit>("Cull", "cull_percent", 0.15f);
            b.splash = Make.Asset<DealAreaDamageOnHit>("Splash", "range", 0.75f, "type", Damage.Type.Normal, "amount", 0f,
                "damage_ratio", 0.25f, "strength_ratio", 0f, "is_crit_capable", false);
            b.erode = Make.Asset<DealCurrentHealthDamageOnHit>("Erode", "percent", 0.05f, "can_crit", false);
            b.crush = Make.Asset<DealMaxHPDamageOnHit>("Crush", "percent", 0.02f, "can_crit", false);
            b.aftershock = Make.Asset<DelayedAOEHitAttack>("Aftershock", "delay", 1f, "radius", 0.75f,
                "effect", Attacks.explosion, "formula", AbilitySet.Formula(0f, 0.5f));
            b.long_shot = Make.Asset<DistanceBonusDamageOnHit>("LongShot", "percent_per_unit", 0.1f);
            b.lucky_coin = Make.Asset<OnCritAttackEffect>("LuckyCoin", "child_on_hit", Make.Asset<GainGoldOnHit>("CoinSilver", "gold", 0, "silver", 1));
            b.mire = Make.Asset<SpawnFieldOnHit>("Mire", "lifetime", 2f, "size", 0.5f, "field_prefab", Attacks.field,
                "buff", EnemySpeed("MireSlow", -0.3f));
            b.conduit_strike = Make.Asset<TriggerConduitAttacksOnHit>("ConduitStrike");
            b.per_banish = Make.Asset<BanishDamageModEffect>("PerBanish", "per_banish_modifier", new Modifier(0f, 0.1f));
            b.far_shot = Make.Asset<DistanceDamageModifier>("FarShot", "_modifier", new Modifier(0f, 0.25f), "is_close_affected", false, "range", 2f);
            // ---- the abilities' own
            b.mired = EnemyBuff("Mired", 0f, false, false, 0, false,
                Make.Asset<SpeedEnemyBuffEffect>("MiredSpeed", "modifier", new Modifier(0f, -0.5f)));

            // ---- enemy buffs applied by towers
            b.bleed = EnemyBuff("Bleed", 4f, true, true, 5, true,
                Make.Asset<ASScalingDOTEnemyBuffEffect>("BleedDOT", "strength_scale_factor", 0.1f));
            GameObject marker = Make.Prefab("Mark Visual");
            Make.Child<SpriteRenderer>(marker, "Sprite");
            b.track = Make.Asset<TrackBuffEffect>("MarkTrack");
            b.mark = EnemyBuff("Mark", 6f, true, false, 0, false, b.track,
                Make.Asset<ApplyVisualBuffEffect>("MarkVisual", "visual", marker));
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
            int max_stacks, bool refresh, params EnemyBuffEffect[] effects) =>
            Make.Asset<EnemyBuffController>(name,
                "effects", new List<EnemyBuffEffect>(effects),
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

// The demo content's units: a Unit asset for each concrete Tower subclass, and more on some of them
// (one on a path-only trap), over tiers 1 to 5 (more at the low tiers) and several alignments, each
// with stats, an ability and its tower prefab.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using A = Alignment.Type;

namespace GameHost
{
    /// <summary>
    /// Turns the Spec list into Unit assets. Build needs a prefab map keyed by Tower type, an
    /// ability map keyed by ability name, and a BuffSet. Towers.Build must run first, because
    /// path-only specs read the static Towers.path_trap, which only that method sets.
    /// </summary>
    public static class UnitSet
    {
        /// <summary>What a unit is made of; stats are base, growth per rank and growth of growth.</summary>
        public class Spec
        {
            /// <summary>
            /// Build compares this string with each key's Type.Name, which is the short class name
            /// with no namespace. A name that matches no key makes First throw
            /// InvalidOperationException. When path_only is true, this value is ignored.
            /// </summary>
            public string tower;             // the Tower subclass's name
            /// <summary>
            /// Also used as the asset's name and as the second sort key in Build. Nothing here
            /// checks that names are unique, so a duplicate would still produce a second Unit.
            /// </summary>
            public string name;              // unique, typed by the player
            /// <summary>
            /// Passed on as _tier and used as Build's primary sort key. The specs use values 1 to
            /// 5.
            /// </summary>
            public int tier;
            /// <summary>
            /// MakeUnit copies this array into a new List, so changing the array later does not
            /// reach a built unit. A null array would make the List constructor throw.
            /// </summary>
            public A[] alignments;
            /// <summary>
            /// ability_name also indexes the abilities map in Build, so every name used here needs
            /// an entry there. The descriptions keep {strength}-style placeholders as written.
            /// </summary>
            public string attack_name, ability_name, description, ability_description;
            /// <summary>
            /// Stored as the unit's _color.
            /// </summary>
            public Color color;
            /// <summary>
            /// Base, per-rank growth and growth of that growth for strength. With the formula in
            /// Rank's summary, the defaults at rank 3 (n = 2) give 10 + 4·2 + 1·2²/2 = 20. Walls
            /// and the Mystic set all three to 0, so their strength stays 0 at every rank.
            /// </summary>
            public float strength = 10f, strength_velocity = 4f, strength_acceleration = 1f;
            /// <summary>
            /// MakeUnit passes an acceleration of 0 for range, so range grows linearly. With the
            /// defaults, rank 3 gives 3 + 0.1·2 = 3.2.
            /// </summary>
            public float range = 3f, range_velocity = 0.1f;
            /// <summary>
            /// Like range, attack speed gets no acceleration: 1 + 0.05·n. At rank 5 that is 1 +
            /// 0.05·4 = 1.2.
            /// </summary>
            public float attack_speed = 1f, attack_speed_velocity = 0.05f;
            /// <summary>
            /// These are bases only. MakeUnit gives every unit the same growth: 0.01 per rank for
            /// crit chance and 0.05 for crit damage. A 0.1 crit chance at rank 3 is therefore 0.1 +
            /// 0.01·2 = 0.12.
            /// </summary>
            public float crit_chance = 0.05f, crit_damage = 0.5f;
            /// <summary>
            /// Becomes the UnitAbility's _unlock_rank. The specs leave it at 1 for tiers 1 and 2,
            /// set 2 for most of tiers 3 and 4, and set 3 for the first three tier-5 units.
            /// </summary>
            public int unlock_rank = 1;
            /// <summary>
            /// Becomes base_cooldown. The default of 8 is raised to 12, 15 or 20 in the higher-tier
            /// specs.
            /// </summary>
            public float cooldown = 8f;
            /// <summary>
            /// Both go straight into the UnitAbility. Only the Mystic clears both flags; the Oracle
            /// clears only is_enemy_target.
            /// </summary>
            public bool is_enemy_target = true, is_self_ignored = true;
            /// <summary>
            /// Each Spec gets its own empty array, so AbilitySet.DamageMods receives an empty array
            /// rather than null unless a spec overrides this.
            /// </summary>
            public DamageModEffect[] damage_mods = new DamageModEffect[0];
            /// <summary>
            /// Stays null unless a spec sets one, and is passed as passive_buff either way. Its
            /// value is read from b when Specs runs, so a BuffSet member that is still null at that
            /// point yields a null passive.
            /// </summary>
            public UnitBuffController passive;
            /// <summary>
            /// Every spec with this flag gets the same single prefab object, whatever its tower
            /// field says.
            /// </summary>
            public bool path_only;           // stands on the path (Towers.path_trap, an AOEHitTower)
        }

        /// <summary>The demo units, each naming its Tower subclass.</summary>
        public static List<Spec> Specs(BuffSet b) => new List<Spec>
        {
            // ---- tier 1
            new Spec { tower = "ProjectileTower", name = "Archer", tier = 1, alignments = new[] { A.Ranger },
                attack_name = "Arrow", ability_name = "Volley", color = new Color(0.35f, 0.75f, 0.3f),
                description = "Shoots arrows for {strength} damage.",
                ability_description = "Fires three arrows at once." },
            new Spec { tower = "BoltTower", name = "Zapper", tier = 1, alignments = new[] { A.Mage },
                attack_name = "Bolt", ability_name = "Thunderclap", color = new Color(0.4f, 0.6f, 1f),
                strength = 8f, attack_speed = 1.2f,
                description = "Strikes instantly for {strength} damage; may stun.",
                ability_description = "Blasts a circle; stuns are certain for a while." },
            new Spec { tower = "LobTower", name = "Bomber", tier = 1, alignments = new[] { A.Bomber },
                attack_name = "Bomb", ability_name = "CarpetBomb", color = new Color(0.9f, 0.45f, 0.15f),
                strength = 14f, attack_speed = 0.6f,
                description = "Lobs bombs that hurt everything they land on for {strength}; those killed soon after explode.",
                ability_description = "Drops a string of bombs on an area." },
            new Spec { tower = "MineTower", name = "Trapper", tier = 1, alignments = new[] { A.Saboteur, A.Bomber, A.Outsider },
                attack_name = "Mine", ability_name = "DoubleTap", color = new Color(0.55f, 0.5f, 0.35f),
                strength = 16f, attack_speed = 0.5f, range = 2.5f,
                description = "Throws mines on the path that blast all near them for {strength} and burn them; a blast follows a second later, and a mine may rearm.",
                ability_description = "Throws two extra mines.", passive = b.rearm },
            new Spec { tower = "WallTower", name = "Bulwark", tier = 1, alignments = new[] { A.Mason, A.Cleric },
                attack_name = "Wall", ability_name = "BattleCry", color = new Color(0.6f, 0.6f, 0.6f),
                strength = 0f, strength_velocity = 0f, strength_acceleration = 0f, range = 2f,
                description = "A wall that blocks the path; placing it gives a wall to build.",
                ability_description = "Nearby units attack faster for a while.", passive = b.masonry },
            new Spec { tower = "PulseTower", name = "Pulsar", tier = 1, alignments = new[] { A.Mage, A.Wither },
                attack_name = "Pulse", ability_name = "FrostNova", color = new Color(0.55f, 0.85f, 0.95f),
                strength = 6f, attack_speed = 0.8f, range = 2f,
                description = "Pulses {strength} damage to all in range and chills them; casting fires three magic missiles.",
                ability_description = "Chills every enemy in a circle." },

            // ---- tier 2
            new Spec { tower = "RepeatProjectileTower", name = "Ricochet", tier = 2, alignments = new[] { A.Ranger, A.Assassin },
                attack_name = "Ricochet", ability_name = "DoubleTap", color = new Color(0.3f, 0.55f, 0.3f),
                strength = 12f, crit_chance = 0.1f,
                description = "Shots bounce between enemies for {strength} damage, more from afar, and make them bleed; each wall beside it sharpens its crits.",
                ability_description = "Attacks twice at once.",
                damage_mods = new DamageModEffect[] { b.on_crit } },
            new Spec { tower = "ChainTower", name = "Stormcaller", tier = 2, alignments = new[] { A.Mage, A.Sorcerer, A.Conduit },
                attack_name = "Chain", ability_name = "FanOfKnives", color = new Color(0.5f, 0.4f, 1f),
                strength = 10f, attack_speed = 0.9f,
                description = "Lightning jumps between enemies for {strength} damage, more for each banish; bonds the nearest non-Conduit tower through a gate, and bonded towers attack what it hits.",
                ability_description = "Strikes every enemy in range.",
                damage_mods = new DamageModEffect[] { b.per_banish }, passive = b.conduit_bond },
            new Spec { tower = "AOEHitTower", name = "Brute", tier = 2, alignments = new[] { A.Berserker },
                attack_name = "Smash", ability_name = "Rage", color = new Color(0.8f, 0.25f, 0.2f),
                strength = 15f, attack_speed = 0.7f, range = 1.5f,
                description = "Smashes the target and those around it for {strength}.",
                ability_description = "Strength and speed up for a while, but no casting.",
                damage_mods = new DamageModEffect[] { b.plus_two } },
            new Spec { tower = "BuffTower", name = "Witch", tier = 2, alignments = new[] { A.Wither, A.Alchemist },
                attack_name = "Curse", ability_name = "Hex", color = new Color(0.55f, 0.2f, 0.6f),
                strength = 4f, range = 2.5f,
                description = "Curses enemies in range: slows them and melts their armor; lends a nearby tower its crit for a while.",
                ability_description = "Shreds armor and poisons a circle." },
            new Spec { tower = "MultipleTargetProjectileTower", name = "Hunter", tier = 2, alignments = new[] { A.Ranger, A.Tactician },
                attack_name = "Multishot", ability_name = "FanOfKnives", color = new Color(0.45f, 0.65f, 0.2f),
                strength = 8f,
                description = "Shoots several enemies at once for {strength} each and marks them; hits chill and splash, and it may shoot again at once.",
                ability_description = "Attacks every enemy in range.", passive = b.quick_draw },

            // ---- tier 3
            new Spec { tower = "SplitProjectileTower", name = "Splitter", tier = 3, alignments = new[] { A.Ranger, A.Alchemist },
                attack_name = "Split shot", ability_name = "PlagueShot", color = new Color(0.3f, 0.7f, 0.5f),
                strength = 14f, strength_velocity = 5f,
                description = "Shots split on impact and poison for {strength} damage, more from afar; poison may land twice, and kills fire magic missiles.",
                ability_description = "Poisons everything in a small circle.", unlock_rank = 2,
                damage_mods = new DamageModEffect[] { b.far_shot }, passive = b.catalyst },
            new Spec { tower = "EnchanterTower", name = "Mystic", tier = 3, alignments = new[] { A.Enchanter, A.Cleric },
                attack_name = "Enchant", ability_name = "Empower", color = new Color(0.95f, 0.85f, 0.4f),
                strength = 0f, strength_velocity = 0f, strength_acceleration = 0f, range = 2f,
                description = "Empowers nearby units.",
                ability_description = "Raises the strength of units in a circle.",
                is_enemy_target = false, is_self_ignored = false, unlock_rank = 2 },
            new Spec { tower = "ClusterLobTower", name = "Grenadier", tier = 3, alignments = new[] { A.Bomber, A.Tactician },
                attack_name = "Cluster bomb", ability_name = "CarpetBomb", color = new Color(0.85f, 0.3f, 0.1f),
                strength = 18f, strength_velocity = 5f, attack_speed = 0.5f, range = 3.5f,
                description = "Lobs bombs that scatter into smaller ones for {strength}, leaving a slowing mire; more area with more strength.",
                ability_description = "Drops a string of bombs on an area.", unlock_rank = 2, passive = b.blast_radius },
            new Spec { tower = "RotatingHitboxTower", name = "Reaper", tier = 3, alignments = new[] { A.Assassin, A.Berserker, A.Highlander },
                attack_name = "Scythe", ability_name = "VenomEdge", color = new Color(0.25f, 0.25f, 0.3f),
                strength = 16f, strength_velocity = 5f, attack_speed = 0.9f, range = 1.5f, crit_chance = 0.1f,
                description = "Sweeps a scythe for {strength} damage; stings through armor and culls the weak.",
                ability_description = "Its hits poison for a while.",
                damage_mods = new DamageModEffect[] { b.vs_elite }, passive = b.keen_eye, unlock_rank = 2 },

            // ---- tier 4
            new Spec { tower = "ArcLaserTower", name = "Prism", tier = 4, alignments = new[] { A.Mage, A.Sorcerer, A.Conduit },
                attack_name = "Laser arc", ability_name = "Overcharge", color = new Color(0.9f, 0.4f, 0.9f),
                strength = 20f, strength_velocity = 6f, strength_acceleration = 2f, range = 3.5f,
                description = "Sweeps lasers across an arc for {strength} damage and may banish; hits of towers bonded to it strike again with its strength.",
                ability_description = "A huge blast, then the tower recovers for a moment.",
                damage_mods = new DamageModEffect[] { b.spell_power }, unlock_rank = 2, cooldown = 12f, passive = b.boon },
            new Spec { tower = "ShockwaveTower", name = "Quaker", tier = 4, alignments = new[] { A.Berserker, A.Saboteur },
                attack_name = "Shockwave", ability_name = "Quake", color = new Color(0.6f, 0.45f, 0.25f),
                strength = 18f, strength_velocity = 6f, strength_acceleration = 2f, attack_speed = 0.6f,
                description = "Sends shockwaves that shred armor and crush for {strength} damage; each kill makes it stronger for the fight.",
                ability_description = "Stuns and shreds everything in a circle.", unlock_rank = 2, cooldown = 12f, passive = b.bloodlust },
            new Spec { tower = "CenturianTower", name = "Centurion", tier = 4, alignments = new[] { A.Tactician, A.Cleric },
                attack_name = "Javelin", ability_name = "BattleCry", color = new Color(0.75f, 0.15f, 0.15f),
                strength = 16f, strength_velocity = 5f, strength_acceleration = 2f,
                description = "Throws more javelins for each neighbour, {strength} each.",
                ability_description = "Nearby units attack faster for a while.", unlock_rank = 2 },

            // ---- tier 5
            new Spec { tower = "BallTower", name = "Orbweaver", tier = 5, alignments = new[] { A.Sorcerer, A.Enchanter },
                attack_name = "Orb", ability_name = "MeteorShower", color = new Color(0.3f, 0.3f, 0.9f),
                strength = 24f, strength_velocity = 8f, strength_acceleration = 2f, range = 3.5f,
                description = "Sends a rolling orb that hits all it touches for {strength} and erodes health; its kills shred armor around them and may banish.",
                ability_description = "Meteors sweep the whole map.", unlock_rank = 3, cooldown = 15f, passive = b.oblivion },
            new Spec { tower = "RandomLobTower", name = "Treasurer", tier = 5, alignments = new[] { A.Merchant, A.Bomber },
                attack_name = "Coin bomb", ability_name = "PayDay", color = new Color(1f, 0.8f, 0.1f),
                strength = 20f, strength_velocity = 6f, strength_acceleration = 2f, attack_speed = 0.8f,
                description = "Flings coin bombs at random for {strength}; crits pay a silver, and the treasury earns interest.",
                ability_description = "A blast that grows with your gold; steals silver from those hit.",
                unlock_rank = 3, cooldown = 15f },
            new Spec { tower = "RotatingOrbTower", name = "Oracle", tier = 5, alignments = new[] { A.Merchant, A.Enchanter },
                attack_name = "Orbit", ability_name = "Foresight", color = new Color(0.7f, 0.95f, 0.95f),
                strength = 22f, strength_velocity = 7f, strength_acceleration = 2f,
                description = "Orbs circle the tower and fire at enemies for {strength}; each enemy that dies while it stands pays a silver.",
                ability_description = "Refreshes the shop.", is_enemy_target = false, unlock_rank = 3, cooldown = 20f },

            // ---- more units for more abilities, over tiers 1 to 4
            new Spec { tower = "AOEHitTower", name = "Spikes", tier = 1, alignments = new[] { A.Saboteur }, path_only = true,
                attack_name = "Spikes", ability_name = "Impale", color = new Color(0.5f, 0.45f, 0.4f),
                strength = 8f, attack_speed = 0.8f, range = 2f,
                description = "A trap on the path that enemies walk over; stabs around it for {strength}.",
                ability_description = "Spikes burst in a line from the trap to the target and stun." },
            new Spec { tower = "MultipleTargetProjectileTower", name = "Stalker", tier = 2, alignments = new[] { A.Ranger, A.Assassin },
                attack_name = "Marking shot", ability_name = "Detonate", color = new Color(0.4f, 0.3f, 0.2f),
                strength = 8f, description = "Shoots several enemies for {strength} each and marks them.",
                ability_description = "Marked enemies explode for 20% of their health, then die." },
            new Spec { tower = "MineTower", name = "Sapper", tier = 2, alignments = new[] { A.Saboteur, A.Bomber },
                attack_name = "Mine", ability_name = "Minefield", color = new Color(0.6f, 0.55f, 0.3f),
                strength = 14f, attack_speed = 0.5f, range = 2.5f,
                description = "Throws mines on the path for {strength} damage.",
                ability_description = "Throws four mines onto random path tiles." },
            new Spec { tower = "RepeatProjectileTower", name = "Herald", tier = 2, alignments = new[] { A.Cleric, A.Tactician },
                attack_name = "Ricochet", ability_name = "Blessing", color = new Color(1f, 0.95f, 0.7f),
                strength = 8f, description = "Shots bounce between enemies for {strength} damage.",
                ability_description = "Empowers every Cleric; two other random units attack faster." },
            new Spec { tower = "ProjectileTower", name = "Sentry", tier = 2, alignments = new[] { A.Mason, A.Ranger },
                attack_name = "Arrow", ability_name = "Garrison", color = new Color(0.5f, 0.5f, 0.55f),
                strength = 10f, description = "Shoots arrows for {strength} damage.",
                ability_description = "Every wall shoots an enemy in range of it." },
            new Spec { tower = "BuffTower", name = "Mire", tier = 2, alignments = new[] { A.Wither },
                attack_name = "Curse", ability_name = "Quagmire", color = new Color(0.35f, 0.4f, 0.2f),
                strength = 4f, range = 2.5f, description = "Curses enemies in range.",
                ability_description = "A bog that halves the speed of enemies in it." },
            new Spec { tower = "ProjectileTower", name = "Seer", tier = 3, alignments = new[] { A.Mage, A.Enchanter },
                attack_name = "Orb", ability_name = "Scry", color = new Color(0.6f, 0.5f, 0.9f),
                strength = 12f, strength_velocity = 5f, description = "Shoots orbs for {strength} damage.",
                ability_description = "Orbs at the least armored enemies; chilling shots at random ones.", unlock_rank = 2 },
            new Spec { tower = "ClusterLobTower", name = "Demolisher", tier = 3, alignments = new[] { A.Bomber },
                attack_name = "Cluster bomb", ability_name = "ClusterBomb", color = new Color(0.7f, 0.2f, 0.1f),
                strength = 16f, strength_velocity = 5f, attack_speed = 0.5f, range = 3.5f,
                description = "Lobs bombs that scatter into smaller ones for {strength}.",
                ability_description = "Blasts around the tower; the blast scatters bombs twice over.", unlock_rank = 2 },
            new Spec { tower = "BoltTower", name = "Tempest", tier = 3, alignments = new[] { A.Mage },
                attack_name = "Bolt", ability_name = "Starburst", color = new Color(0.3f, 0.8f, 1f),
                strength = 12f, strength_velocity = 5f, description = "Strikes instantly for {strength} damage; may stun.",
                ability_description = "Eight bolts strike out in a circle.", unlock_rank = 2 },
            new Spec { tower = "ProjectileTower", name = "Huntmaster", tier = 3, alignments = new[] { A.Ranger, A.Tactician },
                attack_name = "Arrow", ability_name = "CallTheHunt", color = new Color(0.2f, 0.5f, 0.2f),
                strength = 12f, strength_velocity = 5f, description = "Shoots arrows for {strength} damage.",
                ability_description = "Every Ranger shoots two enemies in a circle.", unlock_rank = 2 },
            new Spec { tower = "BoltTower", name = "Linker", tier = 3, alignments = new[] { A.Conduit, A.Mage },
                attack_name = "Bolt", ability_name = "Conflux", color = new Color(0.2f, 0.9f, 0.7f),
                strength = 10f, strength_velocity = 4f, description = "Strikes instantly for {strength}; bonds the nearest tower with a gate.",
                ability_description = "Bonded towers strike a circle and frenzy.", passive = b.conduit_bond, unlock_rank = 2 },
            new Spec { tower = "ProjectileTower", name = "Commander", tier = 4, alignments = new[] { A.Tactician, A.Berserker },
                attack_name = "Arrow", ability_name = "CallToArms", color = new Color(0.8f, 0.6f, 0.2f),
                strength = 16f, strength_velocity = 5f, strength_acceleration = 2f,
                description = "Shoots arrows for {strength} damage.",
                ability_description = "Nearby units attack, two of them cast, and it attacks for a while.", unlock_rank = 2, cooldown = 12f },
            new Spec { tower = "BallTower", name = "Orbiter", tier = 4, alignments = new[] { A.Sorcerer, A.Enchanter },
                attack_name = "Orb", ability_name = "Orbit", color = new Color(0.5f, 0.5f, 1f),
                strength = 18f, strength_velocity = 6f, strength_acceleration = 2f, range = 3.5f,
                description = "Sends a rolling orb that hits all it touches for {strength}.",
                ability_description = "Every tower gets a circling orb; a ball hits around this one.", unlock_rank = 2, cooldown = 12f },
            new Spec { tower = "ArcLaserTower", name = "Exiler", tier = 4, alignments = new[] { A.Sorcerer, A.Wither },
                attack_name = "Laser arc", ability_name = "Exile", color = new Color(0.4f, 0.1f, 0.5f),
                strength = 14f, strength_velocity = 5f, strength_acceleration = 2f,
                description = "Sweeps lasers across an arc for {strength} damage and may banish.",
                ability_description = "Hits a circle harder for every banish this fight, then banishes it.", unlock_rank = 2, cooldown = 12f },
        };

        /// <summary>A Unit for every spec, on its tower prefab, in tier order.</summary>
        public static List<Unit> Build(IReadOnlyDictionary<Type, Tower> towers, Dictionary<string, AbilityController> abilities, BuffSet b)
        {
            // Specs builds a fresh list on each call. It reads b's members at that moment, so b
            // must be fully set up before Build is called.
            List<Spec> specs = Specs(b);
            // Units are added in spec order here and sorted only when Build returns.
            var units = new List<Unit>();
            // One unit per spec. Specs are neither skipped nor merged.
            foreach (Spec spec in specs)
            {
                // This scans the prefab map once per spec and takes the first key whose short type
                // name matches. Several specs resolve to the same prefab; for example, Archer,
                // Sentry, Seer, Huntmaster and Commander all get the one ProjectileTower. A change
                // made to a prefab therefore reaches every unit that uses it.
                Tower tower = spec.path_only ? Towers.path_trap : towers.First(kv => kv.Key.Name == spec.tower).Value;
                // The indexer throws KeyNotFoundException for an ability name that is missing from
                // the map. Specs that share a name, such as DoubleTap for Trapper and Ricochet, or
                // CarpetBomb for Bomber and Grenadier, receive the same AbilityController object.
                units.Add(MakeUnit(spec, tower, abilities[spec.ability_name]));
            }
            // OrderBy/ThenBy sort by tier, then by name using the default string comparer. If a
            // unit's tier and name are the values from its spec, tier 1 comes out as Archer,
            // Bomber, Bulwark, Pulsar, Spikes, Trapper, Zapper, followed by tier 2.
            return units.OrderBy(u => u.tier).ThenBy(u => u.name).ToList();
        }

        /// <summary>
        /// Builds one unit in three steps: the ranked stats, the ability wrapper, and then the
        /// asset that holds both along with the tower prefab and the spec's text and colour. It is
        /// public, so it can build a unit from any spec, tower and ability outside Build.
        /// </summary>
        public static Unit MakeUnit(Spec s, Tower tower, AbilityController ability)
        {
            // Five ranked stats. Each Rank call creates a new RankStat with a new Stat, so no two
            // units share a stat object. Only strength uses the spec's acceleration; the other
            // four pass 0.
            Unit.Stats stats = Make.New<Unit.Stats>(
                "_strength", Rank(s.strength, s.strength_velocity, s.strength_acceleration),
                "_range", Rank(s.range, s.range_velocity, 0f),
                "_attack_speed", Rank(s.attack_speed, s.attack_speed_velocity, 0f),
                "_crit_chance", Rank(s.crit_chance, 0.01f, 0f),
                "_crit_damage", Rank(s.crit_damage, 0.05f, 0f));

            // Only the unlock rank, cooldown, ability, description and the two targeting flags
            // come from the spec. Every unit gets the same fixed values for the rest: not global,
            // unit range on, range scalar 1.
            UnitAbility unit_ability = Make.New<UnitAbility>(
                "_unlock_rank", s.unlock_rank,
                "base_cooldown", s.cooldown,
                "ability", ability,
                "_description", s.ability_description,
                "is_enemy_target", s.is_enemy_target,
                "_is_global", false,
                "is_self_ignored", s.is_self_ignored,
                "is_unit_range", true,
                "_range_scalar", 1f);

            // The asset is named after s.name. The alignments are copied into a new list inside an
            // AlignmentGroup, and the damage-mod array is converted by AbilitySet.DamageMods. A
            // null passive is stored as it is.
            return Make.Asset<Unit>(s.name,
                "_name", s.name,
                "_attack_name", s.attack_name,
                "_ability_name", s.ability_name,
                "_tier", s.tier,
                "_alignment_group", Make.New<Unit.AlignmentGroup>("_alignments", new List<A>(s.alignments)),
                "_description", s.description,
                "stats", stats,
                "_tower", tower,
                "_color", s.color,
                "_ability", unit_ability,
                "_damage_modifier", AbilitySet.DamageMods(s.damage_mods),
                "passive_buff", s.passive);
        }

        /// <summary>A RankStat: base at ranks 0 and 1, then base + v·n + a·n²/2 with n = rank − 1.</summary>
        public static RankStat Rank(float base_value, float velocity, float acceleration) =>
            Make.New<RankStat>("_stat", new Stat(base_value), "_base", base_value, "_velocity", velocity, "_acceleration", acceleration);
    }
}

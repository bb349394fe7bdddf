// The demo content in its plainest form: every prefab and asset the GameManager, UnitList and the
// scenes reference, made in code as Unity would load them from the absent asset files.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameHost
{
    public class Content
    {
        public List<Unit> units;
        public Alignments alignments;
        public Shop shop;
        public List<Enemy> enemies, specials, bosses;
        public List<EliteBonus> elite_buffs;
        public List<Item> items;
        public List<List<Map>> maps_by_tier;

        /// <summary>One prefab per concrete Tower subclass (the units' towers).</summary>
        public Dictionary<Type, Tower> towers;
        /// <summary>The shared buffs, on-hit effects, damage modifiers and VFX circle.</summary>
        public BuffSet buffs;
        /// <summary>The ability controllers, by ability name.</summary>
        public Dictionary<string, AbilityController> abilities;

        /// <summary>Makes every prefab and asset; the caller wraps it in the engine's build scope.</summary>
        public static Content Build()
        {
            var c = new Content
            {
                enemies = new List<Enemy>(),
                specials = new List<Enemy>(),
                bosses = new List<Enemy>(),
                elite_buffs = new List<EliteBonus>(),
            };
            c.towers = Towers.Build();
            c.buffs = BuffSet.Build();
            AddOnHits(c.towers, c.buffs);
            c.abilities = AbilitySet.Build(c.buffs);
            c.units = UnitSet.Build(c.towers, c.abilities, c.buffs);
            c.alignments = AlignmentSet.Build(c.buffs);
            c.shop = BuildShop();
            c.items = ItemSet.Build(c.buffs);
            Enemies.Build(c);
            c.maps_by_tier = Maps.Build();
            Check(c);
            return c;
        }

        /// <summary>Tower on-hit effects, on the prefabs' on_hit_effects._on_hit_attacks.</summary>
        static void AddOnHits(Dictionary<Type, Tower> towers, BuffSet b)
        {
            AddOnHits(towers, typeof(BoltTower), b.stun_chance);             // Zapper's Thunderclap raises its chance
            AddOnHits(towers, typeof(PulseTower), b.apply_chill);
            AddOnHits(towers, typeof(SplitProjectileTower), b.apply_poison);
            AddOnHits(towers, typeof(RotatingHitboxTower), b.sting);
            AddOnHits(towers, typeof(ChainTower), b.spark_chance);
            AddOnHits(towers, typeof(ShockwaveTower), b.apply_shred);
        }

        static void AddOnHits(Dictionary<Type, Tower> towers, Type type, OnHitAttack attack)
        {
            if (towers.TryGetValue(type, out Tower tower)) Towers.AddOnHit(tower, attack);
        }

        /// <summary>
        /// Shop levels, in percent for tiers 1 to 5. Upgrading costs 2, 6, 12, 20 (GameManager).
        /// Every tier with a weight has units.
        /// </summary>
        public static Shop BuildShop()
        {
            float[][] levels =
            {
                new[] { 70f, 25f, 5f, 0f, 0f },
                new[] { 50f, 35f, 15f, 0f, 0f },
                new[] { 35f, 35f, 25f, 5f, 0f },
                new[] { 20f, 30f, 30f, 15f, 5f },
                new[] { 10f, 20f, 30f, 25f, 15f },
            };
            var list = Make.ListOf(typeof(Shop).GetNestedType("TierDistribution", System.Reflection.BindingFlags.NonPublic),
                levels.Select(l => Make.New(typeof(Shop), "TierDistribution",
                    "t1", l[0], "t2", l[1], "t3", l[2], "t4", l[3], "t5", l[4])).ToArray());
            return Make.Asset<Shop>("Shop", "levels", list);
        }

        /// <summary>The invariants the game relies on (unique names, a unit for every weighted tier).</summary>
        static void Check(Content c)
        {
            var duplicate = c.units.GroupBy(u => u.name).FirstOrDefault(g => g.Count() > 1);
            if (duplicate != null) throw new InvalidOperationException("two units named " + duplicate.Key);
            for (int tier = 1; tier <= 5; tier++)
                if (!c.units.Any(u => u.tier == tier)) throw new InvalidOperationException("no unit of tier " + tier);
        }
    }
}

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

        /// <summary>The shared buffs, on-hit effects and damage modifiers.</summary>
        public BuffSet buffs;

        /// <summary>Makes every prefab and asset; the caller wraps it in the engine's build scope.</summary>
        public static Content Build()
        {
            var c = new Content();
            Dictionary<Type, Tower> towers = Towers.Build();
            c.buffs = BuffSet.Build();
            AddOnHits(towers, c.buffs);
            AddActiveBuffs(towers, c.buffs);
            c.units = UnitSet.Build(towers, AbilitySet.Build(c.buffs), c.buffs);
            c.alignments = AlignmentSet.Build(c.buffs);
            c.shop = BuildShop();
            c.items = ItemSet.Build(c.buffs);
            Enemies.Build(c);
            c.maps_by_tier = Maps.Build();
            return c;
        }

        /// <summary>Tower on-hit effects, on the prefabs' on_hit_effects._on_hit_attacks.</summary>
        static void AddOnHits(Dictionary<Type, Tower> towers, BuffSet b)
        {
            Towers.AddOnHit(towers[typeof(BoltTower)], b.stun_chance);     // Zapper's Thunderclap raises its chance
            Towers.AddOnHit(towers[typeof(PulseTower)], b.apply_chill);
            Towers.AddOnHit(towers[typeof(SplitProjectileTower)], b.apply_poison);
            Towers.AddOnHit(towers[typeof(RotatingHitboxTower)], b.sting);
            Towers.AddOnHit(towers[typeof(ChainTower)], b.spark_chance);
            Towers.AddOnHit(towers[typeof(ShockwaveTower)], b.apply_shred);
            Towers.AddOnHit(towers[typeof(ArcLaserTower)], b.banish_chance);
            Towers.AddOnHit(towers[typeof(RotatingHitboxTower)], b.cull);
            Towers.AddOnHit(towers[typeof(MultipleTargetProjectileTower)], b.splash);
            Towers.AddOnHit(towers[typeof(BallTower)], b.erode);
            Towers.AddOnHit(towers[typeof(ShockwaveTower)], b.crush);
            Towers.AddOnHit(towers[typeof(MineTower)], b.aftershock);
            Towers.AddOnHit(towers[typeof(RepeatProjectileTower)], b.long_shot);
            Towers.AddOnHit(towers[typeof(RandomLobTower)], b.lucky_coin);
            Towers.AddOnHit(towers[typeof(ClusterLobTower)], b.mire);
            Towers.AddOnHit(towers[typeof(ChainTower)], b.conduit_strike);
            Towers.AddOnHit(towers[typeof(RepeatProjectileTower)], b.apply_bleed);
            Towers.AddOnHit(towers[typeof(MultipleTargetProjectileTower)], b.apply_mark);
            Towers.AddOnHit(towers[typeof(MineTower)], b.apply_burn);
            Towers.AddOnHit(towers[typeof(LobTower)], b.apply_corpse);
            Make.Set(towers[typeof(BuffTower)], "on_attack_buff", b.curse);  // on each attack, to all in range
        }

        /// <summary>Buffs a tower gives its unit while it stands in a fight (base_active_buff), and the Witch's hex on towers.</summary>
        static void AddActiveBuffs(Dictionary<Type, Tower> towers, BuffSet b)
        {
            Make.Set(towers[typeof(MultipleTargetProjectileTower)], "base_active_buff", b.frost_arrows);
            Make.Set(towers[typeof(RepeatProjectileTower)], "base_active_buff", b.vantage);
            Make.Set(towers[typeof(PulseTower)], "base_active_buff", b.spellsling);
            Make.Set(towers[typeof(SplitProjectileTower)], "base_active_buff", b.death_bolts);
            Make.Set(towers[typeof(RotatingOrbTower)], "base_active_buff", b.bounty);
            Make.Set(towers[typeof(BuffTower)], "unit_on_attack_buff", b.blood_pact);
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
    }
}

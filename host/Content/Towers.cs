// The demo's tower prefabs: one for every concrete Tower subclass, built as wiring.md's tower
// tables say (Part 1, "Tower prefab" and "Concrete Tower subclasses"). Units name them by type.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// The host's layers besides Unity's own and "Enemy" (7), added to the stand-in's layer table:
    /// "Hover" for the colliders the ObjectHoverManager looks for (its layer_mask), "Range" for
    /// tower ranges and other enemy collectors (never on Enemy or Hover).
    /// </summary>
    public static class ContentLayers
    {
        public static int hover => Ensure("Hover", 8);
        public static int range => Ensure("Range", 9);
        public static int hover_mask => 1 << hover;

        static int Ensure(string name, int index)
        {
            int existing = Layers.NameToIndex(name);
            if (existing >= 0) return existing;
            Layers.Set(index, name);
            return index;
        }
    }

    public static class Towers
    {
        /// <summary>A second AOEHitTower prefab that stands on the path and lets enemies walk over it.</summary>
        public static Tower path_trap { get; private set; }

        /// <summary>
        /// One prefab per concrete Tower subclass, keyed by that type (typeof(ProjectileTower) ...).
        /// Builds the attack prefabs first (Attacks.Build). On-hit attacks, active buffs and damage
        /// modifiers may be added to a prefab afterwards (AddOnHit, Make.Set), before units use it.
        /// </summary>
        public static Dictionary<Type, Tower> Build()
        {
            Attacks.Build();
            var towers = new Dictionary<Type, Tower>();
            void Add(Tower t) => towers.Add(t.GetType(), t);

            Add(Targeting<ProjectileTower>("Projectile Tower", "projectile", Attacks.projectile, "angle", 30f));
            Add(Targeting<RepeatProjectileTower>("Repeat Projectile Tower", "projectile", Attacks.projectile,
                "max_repeititions", 2, "damage_falloff", 0.25f));
            Add(Targeting<MultipleTargetProjectileTower>("Multiple Target Tower", "projectile", Attacks.projectile,
                "base_targets", 1, "targets_per_rank", 1));
            Add(Targeting<SplitProjectileTower>("Split Projectile Tower", "projectile", Attacks.projectile,
                "split_retarget_range", 2f, "max_split", 1, "projectiles_per_split", 2, "can_retarget_same", false,
                "damage_falloff", 0.3f));
            Add(Targeting<CenturianTower>("Centurian Tower", "projectile", Attacks.projectile));
            Add(Targeting<BallTower>("Ball Tower", "projectile", Attacks.ball, "attack_speed_multiplier", 2f));
            Add(Bolted(Targeting<BoltTower>("Bolt Tower", "damage_type", Damage.Type.Normal), "on_attack_enemy"));
            Add(Bolted(Targeting<ArcLaserTower>("Arc Laser Tower", "strength_ratio", 0.6f, "range_ratio", 1.5f,
                "arc", 40f, "laser_count", 3), "onLaser"));
            Add(Bolted(Targeting<ChainTower>("Chain Tower", "chain_count", 2, "jump_range", 1.5f), "onAttackEnemies"));
            Add(Targeting<AOEHitTower>("AOE Hit Tower", "radius", 1f, "on_main_target_hit", AbilitySet.OnHits()));
            Add(Targeting<LobTower>("Lob Tower", "lob", Attacks.lob, "radius", 1f, "effect", Attacks.explosion));
            Add(Targeting<ClusterLobTower>("Cluster Lob Tower", "lob", Attacks.lob, "radius", 1f, "effect", Attacks.explosion,
                "number_of_secondary", 3, "spread_distance", 1f, "secondary_lob", Attacks.lob, "secondary_radius", 0.6f,
                "secondary_damage_ratio", 0.5f));
            Add(Root<RandomLobTower>("Random Lob Tower", "lob", Attacks.lob, "count", 2, "radius", 1f, "effect", Attacks.explosion));
            Add(Targeting<ShockwaveTower>("Shockwave Tower", "shockwave_prefab", Attacks.shockwave, "max_targets", 3,
                "range_multiplier", 1f));
            Add(RotatingHitbox());
            Add(Pulse());
            Add(Root<MineTower>("Mine Tower", "mine", Attacks.aoe_mine, "base_mine_count", 1, "mine_count_per_rank", 0,
                "throw_speed", 7f));
            Add(Root<RotatingOrbTower>("Rotating Orb Tower", "orb", Attacks.field, "orb_projectile", Attacks.projectile,
                "lifetime", 4f, "orb_attack_speed", 0.5f, "orb_radius", 1f, "rotation_speed", 90f, "start_distance", 1f,
                "distance_growth", 0f));
            Add(Buff());
            Add(Root<EnchanterTower>("Enchanter Tower", "nearby_unit_buff", BuffSet.UnitAttackSpeed("Enchanted", 0.25f), "can_buff_self", false));
            Add(Root<WallTower>("Wall Tower"));
            Visuals(towers);
            path_trap = Targeting<AOEHitTower>("Spike Trap", "radius", 1f, "on_main_target_hit", AbilitySet.OnHits(), "_is_path_only", true);

            // The smash leaves a VFX circle of its radius at the target.
            Make.Listen(towers[typeof(AOEHitTower)], "on_attack_enemy", Make.Add<SpawnScalingObjectEffect>(towers[typeof(AOEHitTower)].gameObject,
                "to_spawn", Attacks.explosion, "is_scale_override", true, "radius", 1f), nameof(SpawnScalingObjectEffect.SpawnEffect));
            return towers;
        }

        /// <summary>Adds an on-hit attack to a tower prefab (its on_hit_effects._on_hit_attacks).</summary>
        public static void AddOnHit(Tower prefab, OnHitAttack attack)
        {
            OnHitEffects effects = (OnHitEffects)Make.Get(prefab, "on_hit_effects");
            ((List<OnHitAttack>)Make.Get(effects, "_on_hit_attacks")).Add(attack);
        }

        /// <summary>
        /// The root with the tower, its sprite child and the common fields, plus the hover child.
        /// Towers without a range child (RandomLob, Mine, RotatingOrb, Enchanter, Wall) find enemies
        /// by overlap or distance.
        /// </summary>
        static T Root<T>(string name, params object[] pairs) where T : Tower
        {
            GameObject go = Make.Prefab(name);
            SpriteRenderer sprite = Make.Child<SpriteRenderer>(go, "Sprite");
            T tower = Make.Add<T>(go, "sprite", sprite, "_damage_modifier", new DamageModifier(),
                "on_hit_effects", AbilitySet.OnHits(), "on_attack", new AttackEvent(), "onUnitSet", new UnitEvent());
            Make.Set(tower, pairs);
            Hover(tower);
            return tower;
        }

        /// <summary>An EnemyTargetTower: Root plus the range child as its `targets`.</summary>
        static T Targeting<T>(string name, params object[] pairs) where T : EnemyTargetTower
        {
            T tower = Root<T>(name, pairs);
            Make.Set(tower, "targets", Range<TargetCollector>(tower), "on_attack_enemy", new AttackEnemyEvent());
            return tower;
        }

        /// <summary>The range child: a collector on the Range layer with a trigger circle that RangeUpdater sizes to the unit's range.</summary>
        static C Range<C>(Tower tower) where C : MonoBehaviour
        {
            GameObject go = Make.Object("Range", tower.gameObject);
            go.layer = ContentLayers.range;
            CircleCollider2D circle = Attacks.Trigger(go, 1f);
            C collector = go.AddComponent<C>();
            Make.Add<RangeUpdater>(go, "range_collider", circle, "tower", tower);
            RangeCircle(tower);
            return collector;
        }

        /// <summary>The hover child: a one-tile trigger box on the Hover layer with TowerHover on the same object.</summary>
        static void Hover(Tower tower)
        {
            GameObject go = Make.Object("Hover", tower.gameObject);
            go.layer = ContentLayers.hover;
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = Vector2.one;
            Make.Add<TowerHover>(go, "_tower", tower, "_can_hover", true, "_can_highlight", true,
                "is_target", tower is ITargetTower);
        }

        /// <summary>A BoltEffect on the tower (Attacks.AddBoltEffect), drawing a line on each raise of the named event.</summary>
        static T Bolted<T>(T tower, string event_field) where T : Tower
        {
            Make.Listen(tower, event_field, Attacks.AddBoltEffect(tower.gameObject), nameof(BoltEffect.SpawnEffect));
            return tower;
        }

        /// <summary>
        /// A blade: the pivot child turns to the target, and the trigger box under it, one tile wide
        /// and reaching 1.5 tiles out, is overlapped against the Enemy layer.
        /// </summary>
        static RotatingHitboxTower RotatingHitbox()
        {
            RotatingHitboxTower tower = Targeting<RotatingHitboxTower>("Rotating Hitbox Tower");
            GameObject pivot = Make.Object("Pivot", tower.gameObject);
            GameObject blade = Make.Object("Blade", pivot);
            BoxCollider2D hitbox = blade.AddComponent<BoxCollider2D>();
            hitbox.isTrigger = true;
            hitbox.size = new Vector2(1f, 1.5f);
            hitbox.offset = new Vector2(0f, 0.75f);
            blade.layer = ContentLayers.range;
            Make.Child<SpriteRenderer>(blade, "Sprite");
            ContactFilter2D filter = new ContactFilter2D();
            filter.useTriggers = true;
            filter.SetLayerMask(Attacks.EnemyMask);
            return Make.Set(tower, "pivot_transform", pivot.transform, "hitbox", hitbox, "filter", filter);
        }

        static PulseTower Pulse()
        {
            PulseTower tower = Root<PulseTower>("Pulse Tower");
            SpriteRenderer pulse = Make.Child<SpriteRenderer>(tower.gameObject, "Pulse");
            return Make.Set(tower, "target_collector", Range<TargetCollector>(tower), "max_targets", -1,
                "pulse_sprite", pulse, "on_attack_enemy", new AttackEnemyEvent());
        }

        /// <summary>Slows the enemies in range (speed -30%) while they stay in it.</summary>
        static BuffTower Buff()
        {
            BuffTower tower = Root<BuffTower>("Buff Tower", "in_range_buff", BuffSet.EnemySpeed("Slowed", -0.3f), "targets_affected", 1);
            return Make.Set(tower, "buff_target_collector", Range<BuffTargetCollector>(tower));
        }

        /// <summary>
        /// The range circle of a tower with a range child: RangeUpdaterEvent scales it to the range's
        /// diameter, UnitColorLoader tints its sprite with the unit's colour, and the sprite hides
        /// once the tower starts (DisableOnStart): the hover and placement circles show the range.
        /// </summary>
        static void RangeCircle(Tower tower)
        {
            GameObject go = Make.Object("RangeCircle", tower.gameObject);
            var range = Make.Add<RangeUpdaterEvent>(go, "tower", tower);
            Make.Listen(range, "onRangeUpdateV3", go.transform, "set_localScale");
            SpriteRenderer sprite = Make.Child<SpriteRenderer>(go, "Sprite");
            sprite.gameObject.AddComponent<SpriteRangeUpdater>();
            sprite.gameObject.AddComponent<DisableOnStart>();
            var color = Make.Add<UnitColorLoader>(go, "alpha", 0.25f);
            Make.Listen(color, "color_event", sprite, "set_color");
            Make.Listen(tower, "onUnitSet", color, "LoadColor");
        }

        /// <summary>
        /// The Lob Tower's blast mark, scaled by its area of effect (AOEUpdaterEvent → ScaleEffect;
        /// two tiles across at area 1, as its blast radius is 1), and the Arc Laser Tower's beam, as
        /// long as its range (RangeUpdaterEvent → SetYScale).
        /// </summary>
        static void Visuals(Dictionary<Type, Tower> towers)
        {
            Tower lob = towers[typeof(LobTower)];
            GameObject blast = Make.Object("Blast", lob.gameObject);
            blast.transform.localScale = new Vector3(2f, 2f, 1f);
            Make.Child<SpriteRenderer>(blast, "Sprite");
            var area = Make.Add<AOEUpdaterEvent>(blast, "tower", lob);
            Make.Listen(area, "onAOEUpdate", Make.Add<ScaleEffect>(blast, "scale_transform", blast.transform), "Scale");

            Tower laser = towers[typeof(ArcLaserTower)];
            GameObject beam = Make.Object("Beam", laser.gameObject);
            Make.Child<SpriteRenderer>(beam, "Sprite");
            var length = Make.Add<RangeUpdaterEvent>(beam, "tower", laser);
            Make.Listen(length, "onRangeUpdate", Make.Add<SetYScale>(beam, "target", beam.transform), "SetY");
        }
    }
}

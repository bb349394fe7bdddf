// The demo's attack prefabs: what towers, abilities and on-hits launch (wiring.md, Part 1,
// "Attack prefabs"). Each is a never-awakened prefab root; the game instantiates copies.
using UnityEngine;
using UnityEngine.Events;

namespace GameHost
{
    public static class Attacks
    {
        /// <summary>Enemy layer (7) as a mask: the hit mask of every attack.</summary>
        public const int EnemyMask = 1 << 7;

        public static Projectile projectile { get; private set; }
        public static Lob lob { get; private set; }
        /// <summary>The VFX circle: explosions of lobs and the circle of abilities.</summary>
        public static UnitScalingEffect explosion { get; private set; }
        public static Ball ball { get; private set; }
        public static Mine mine { get; private set; }
        /// <summary>A Field: the rotating orb.</summary>
        public static Field field { get; private set; }
        public static Shockwave shockwave { get; private set; }
        /// <summary>The line that BoltEffect instantiates per use.</summary>
        public static LineRenderer bolt_line { get; private set; }
        /// <summary>The gate between a Conduit and its bonded tower.</summary>
        public static ConduitGate conduit_gate { get; private set; }
        /// <summary>A one-use line (SpawnLineTrigger) and a particle burst (SpawnParticleEffectTrigger).</summary>
        public static LineRendererEffect line_effect { get; private set; }
        public static ParticleSystem particles { get; private set; }
        /// <summary>A mine that hits every enemy within a tile when one sets it off.</summary>
        public static AOEMine aoe_mine { get; private set; }

        /// <summary>How long the VFX circle lives: its "animation" ends with DestroyAfterAnimation.Destroy.</summary>
        public const float EffectLength = 0.3f;

        /// <summary>Makes every attack prefab (again). Towers.Build calls it first.</summary>
        public static void Build()
        {
            projectile = MakeProjectile();
            lob = MakeLob();
            explosion = MakeExplosion();
            ball = MakeBall();
            mine = MakeMine();
            field = MakeField();
            shockwave = MakeShockwave();
            bolt_line = MakeLine("Bolt Line");
            conduit_gate = MakeConduitGate();
            line_effect = Make.Add<LineRendererEffect>(MakeLine("Line Effect").gameObject, "length", 0.3f, "color", Color.white);
            Make.Set(line_effect, "new_line", line_effect.GetComponent<LineRenderer>());
            particles = Make.Add<ParticleSystem>(Make.Prefab("Particles"));
            ParticleSystem.MainModule main = particles.main;
            main.loop = false;
            main.duration = 1f;
            aoe_mine = MakeAOEMine();
        }

        /// <summary>A child sprite, tinted with the unit's colour by the attack's onColorSet.</summary>
        static SpriteRenderer Sprite(GameObject root, Attack attack)
        {
            SpriteRenderer sprite = Make.Child<SpriteRenderer>(root, "Sprite");
            Make.Set(attack, "onColorSet", Tint(sprite));
            return sprite;
        }

        /// <summary>A ColorEvent that sets the sprite's colour.</summary>
        static ColorEvent Tint(SpriteRenderer sprite)
        {
            ColorEvent on_color = new ColorEvent();
            on_color.AddPersistentListener(sprite, "set_color");
            return on_color;
        }

        static void Kinematic(GameObject go)
        {
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
        }

        /// <summary>A trigger circle on the object.</summary>
        public static CircleCollider2D Trigger(GameObject go, float radius, bool enabled = true)
        {
            CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = radius;
            circle.enabled = enabled;
            return circle;
        }

        static Projectile MakeProjectile()
        {
            GameObject go = Make.Prefab("Projectile");
            Projectile p = Make.Add<Projectile>(go, "speed", 10f, "lockout_time", 0.05f);
            Sprite(go, p);
            return p;
        }

        static Lob MakeLob()
        {
            GameObject go = Make.Prefab("Lob");
            Lob l = go.AddComponent<Lob>();
            SpriteRenderer sprite = Sprite(go, l);
            return Make.Set(l, "hit_mask", EnemyMask, "sprite_transform", sprite.transform);
        }

        /// <summary>
        /// The VFX circle: UnitScalingEffect scaling a child sprite, an Animator and
        /// DestroyAfterAnimation. Its one-shot animation ends after EffectLength seconds with the
        /// event that calls DestroyAfterAnimation.Destroy (AnimationEndEvent); the "Close" trigger
        /// (UnitScalingEffect.End, after Set(.., length)) ends it at once (CloseDestroys).
        /// Not for BanishFieldEffect, which runs its ticks on the circle and destroys it itself.
        /// </summary>
        static UnitScalingEffect MakeExplosion()
        {
            CloseDestroys();
            GameObject go = Make.Prefab("Explosion");
            SpriteRenderer sprite = Make.Child<SpriteRenderer>(go, "Circle");
            ColorEvent on_color = Tint(sprite);
            Animator animator = go.AddComponent<Animator>();
            DestroyAfterAnimation destroy = go.AddComponent<DestroyAfterAnimation>();
            UnityEvent on_end = new UnityEvent();
            on_end.AddPersistentListener(destroy, nameof(DestroyAfterAnimation.Destroy));
            Make.Add<AnimationEndEvent>(go, "length", EffectLength, "on_end", on_end);
            sprite.material = new Material { name = "Circle" };
            Make.Add<CopyMaterial>(go, "sprite", sprite);
            return Make.Add<UnitScalingEffect>(go, "scale_transform", sprite.transform, "color_event", on_color,
                "animator", animator, "is_alpha_override", true, "alpha", 0.5f);
        }

        static bool close_hooked;

        /// <summary>
        /// The "Close" animation's end event: an Animator given "Close" on an object with
        /// DestroyAfterAnimation destroys it (the stand-in Animator only reports triggers).
        /// </summary>
        static void CloseDestroys()
        {
            if (close_hooked) return;
            close_hooked = true;
            Animator.TriggerSet += (animator, trigger) =>
            {
                if (trigger != "Close" || animator == null) return;
                DestroyAfterAnimation destroy = animator.GetComponent<DestroyAfterAnimation>();
                if (destroy != null) destroy.Destroy();
            };
        }

        /// <summary>Ball on a kinematic root; a child "Area" collects the enemies it hits and is what SetRadius scales.</summary>
        static Ball MakeBall()
        {
            GameObject go = Make.Prefab("Ball");
            Kinematic(go);
            Ball b = go.AddComponent<Ball>();
            Sprite(go, b);
            GameObject area = Make.Object("Area", go);
            area.layer = ContentLayers.range;
            Trigger(area, 0.5f);
            TargetCollector targets = area.AddComponent<TargetCollector>();
            Make.Add<Spin>(go, "rotations_per_second", 1f);
            return Make.Set(b, "targets", targets, "child", area, "speed", 2f, "lifetime", 3f,
                "on_attack", new AnonymousAttackEnemyEvent());
        }

        /// <summary>A mine: its trigger hitbox starts disabled and Arm turns it on.</summary>
        static Mine MakeMine()
        {
            GameObject go = Make.Prefab("Mine");
            CircleCollider2D hitbox = Trigger(go, 0.35f, enabled: false);
            Mine m = go.AddComponent<Mine>();
            Sprite(go, m);
            return Make.Set(m, "hit_mask", EnemyMask, "hitbox", hitbox, "lifetime", 7f);
        }

        /// <summary>
        /// A field (also the rotating orb): kinematic, trigger hitbox off until Enable, no Animator so
        /// Close destroys it at once. The hitbox sits on the "Area" child that SetRadius scales, so
        /// the field hits what its radius covers.
        /// </summary>
        static Field MakeField()
        {
            GameObject go = Make.Prefab("Field");
            Kinematic(go);
            Field f = go.AddComponent<Field>();
            SpriteRenderer sprite = Make.Child<SpriteRenderer>(go, "Area");
            CircleCollider2D hitbox = Trigger(sprite.gameObject, 0.5f, enabled: false);
            return Make.Set(f, "hit_mask", EnemyMask, "hitbox", hitbox, "scale_object", sprite.gameObject,
                "colorEvent", Tint(sprite), "timer", 1f / 3f);
        }

        static Shockwave MakeShockwave()
        {
            GameObject go = Make.Prefab("Shockwave");
            Kinematic(go);
            Trigger(go, 0.4f);
            Shockwave s = go.AddComponent<Shockwave>();
            Sprite(go, s);
            return Make.Set(s, "hit_mask", EnemyMask, "_speed", 5f);
        }

        static LineRenderer MakeLine(string name)
        {
            GameObject go = Make.Prefab(name);
            LineRenderer line = go.AddComponent<LineRenderer>();
            line.startWidth = line.endWidth = 0.1f;
            return line;
        }

        /// <summary>
        /// A BoltEffect on the tower, drawing a fading line per call (BoltTower, ArcLaserTower,
        /// ChainTower hook their events to it).
        /// </summary>
        public static BoltEffect AddBoltEffect(GameObject tower)
        {
            return Make.Add<BoltEffect>(tower, "line_prefab", bolt_line, "length", 0.25f, "color", Color.white);
        }

        /// <summary>
        /// A gate: the pivot child, which Enable stretches between the towers, holds its trigger box
        /// (off until Enable); the kinematic root takes the box's trigger messages.
        /// </summary>
        static ConduitGate MakeConduitGate()
        {
            GameObject go = Make.Prefab("ConduitGate");
            Kinematic(go);
            GameObject pivot = Make.Object("Pivot", go);
            BoxCollider2D hitbox = Make.Child<BoxCollider2D>(pivot, "Hitbox");
            hitbox.isTrigger = true;
            hitbox.enabled = false;
            return Make.Add<ConduitGate>(go, "hit_mask", EnemyMask, "hitbox", hitbox, "pivot", pivot);
        }

        /// <summary>As the mine, plus the range it hits and the VFX circle it leaves.</summary>
        static AOEMine MakeAOEMine()
        {
            GameObject go = Make.Prefab("AOE Mine");
            CircleCollider2D hitbox = Trigger(go, 0.35f, enabled: false);
            AOEMine m = go.AddComponent<AOEMine>();
            Sprite(go, m);
            return Make.Set(m, "hit_mask", EnemyMask, "hitbox", hitbox, "lifetime", 7f, "range", 1f, "explosion", explosion);
        }
    }

    /// <summary>
    /// Not a game class: the host's stand-in for a one-shot animation clip with an event on its
    /// last frame, which Unity keeps in the absent animation assets (the stand-in Animator plays
    /// nothing). After `length` seconds of game time it raises `on_end` once; the prefab wires that
    /// to the game's handler, as the clip's event would (DestroyAfterAnimation.Destroy).
    /// </summary>
    public class AnimationEndEvent : MonoBehaviour
    {
        [SerializeField] float length;
        [SerializeField] UnityEvent on_end;
        float age;

        void Update()
        {
            age += Time.deltaTime;
            if (age < length) return;
            enabled = false;
            on_end?.Invoke();
        }
    }
}

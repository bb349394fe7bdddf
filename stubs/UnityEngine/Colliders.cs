// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// 2D colliders and the rigidbody. A collider takes part in physics while it is enabled on an
// active, live GameObject. Its world shape uses its transform's position, rotation and lossy
// scale: a circle's radius is scaled by the larger of |scale.x| and |scale.y|; a box is a
// rectangle turned with the transform. Disabling, deactivating or destroying a collider sends
// OnTriggerExit2D at once for the triggers it was in (Unity's "callbacks on disable").
// Rigidbody2D moves nothing: it is there for the trigger rule (Physics2D.cs) and as data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset = new Vector2(0f, 0f);

        /// <summary>The colliders this one is in trigger contact with.</summary>
        [NonSerialized] internal HashSet<Collider2D> m_Touching;

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        public Vector2 offset
        {
            get => m_Offset;
            set => m_Offset = value;
        }

        /// <summary>The Rigidbody2D on this GameObject or the nearest parent, or null.</summary>
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = m_GameObject?.m_Transform; t != null; t = t.m_Parent)
                    foreach (Component c in t.m_GameObject.m_Components)
                        if (c is Rigidbody2D rb && !rb.m_Destroyed && !rb.m_Dying) return rb;
                return null;
            }
        }

        /// <summary>Fills <paramref name="results"/> (cleared first) with the enabled colliders
        /// overlapping this one that pass the filter (its layer mask when useLayerMask; trigger
        /// colliders only when useTriggers), and returns their number. 0 when this collider is
        /// not enabled.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            if (results == null) throw new ArgumentNullException(nameof(results));
            results.Clear();
            if (!m_On || m_Destroyed || !TryGetShape(out Shape2D me)) return 0;
            foreach (Collider2D other in Physics2D.LiveColliders())
            {
                if (ReferenceEquals(other, this)) continue;
                if (!contactFilter.Accepts(other)) continue;
                if (!other.TryGetShape(out Shape2D shape)) continue;
                if (Shape2D.Overlap(me, shape)) results.Add(other);
            }
            return results.Count;
        }

        /// <summary>The world center of the collider (its offset taken through the transform).</summary>
        internal void WorldFrame(out double cx, out double cy, out double ux, out double uy, out double vx, out double vy, out double sx, out double sy)
        {
            Transform t = m_GameObject.m_Transform;
            Vector3 p = t.position;
            Quaternion q = t.rotation;
            Vector3 s = t.lossyScale;
            Vector3 off = q * new Vector3(m_Offset.x * s.x, m_Offset.y * s.y, 0f);
            cx = p.x + off.x;
            cy = p.y + off.y;
            Vector3 u = q * new Vector3(1f, 0f, 0f);
            Vector3 v = q * new Vector3(0f, 1f, 0f);
            double ul = Math.Sqrt((double)u.x * u.x + (double)u.y * u.y);
            double vl = Math.Sqrt((double)v.x * v.x + (double)v.y * v.y);
            if (ul < 1e-9) { ux = 1; uy = 0; } else { ux = u.x / ul; uy = u.y / ul; }
            if (vl < 1e-9) { vx = -uy; vy = ux; } else { vx = v.x / vl; vy = v.y / vl; }
            sx = Math.Abs(s.x) * ul;
            sy = Math.Abs(s.y) * vl;
        }

        internal abstract bool TryGetShape(out Shape2D shape);

        internal override void EngineEnable() => Physics2D.Register(this);
        internal override void EngineDisable() => Physics2D.Unregister(this);
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override bool TryGetShape(out Shape2D shape)
        {
            Vector3 s = m_GameObject.m_Transform.lossyScale;
            WorldFrame(out double cx, out double cy, out _, out _, out _, out _, out _, out _);
            double r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            shape = Shape2D.Circle(cx, cy, r);
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

        /// <summary>Stand-in's own accessor of the box's size (Unity's BoxCollider2D.size).</summary>
        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override bool TryGetShape(out Shape2D shape)
        {
            WorldFrame(out double cx, out double cy, out double ux, out double uy, out double vx, out double vy, out double sx, out double sy);
            shape = Shape2D.Box(cx, cy, ux, uy, vx, vy, Math.Abs(m_Size.x) * sx / 2, Math.Abs(m_Size.y) * sy / 2);
            return true;
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    /// <summary>Plain data: bodies never sleep in the stand-in (trigger stays are sent every step).</summary>
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }

    /// <summary>A body as data: it moves nothing. A collider on it or on a child has it as its
    /// attached rigidbody, which the trigger rule needs on one side of a pair.</summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] RigidbodySleepMode2D m_SleepMode = RigidbodySleepMode2D.StartAwake;

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set => m_BodyType = value;
        }

        /// <summary>Plain data (nothing sleeps here).</summary>
        public RigidbodySleepMode2D sleepMode
        {
            get => m_SleepMode;
            set => m_SleepMode = value;
        }
    }
}

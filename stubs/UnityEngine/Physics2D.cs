// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Physics2D: overlap and line queries over the enabled colliders, and trigger messages.
// - Queries see every enabled collider on an active object whose layer is in the mask,
//   triggers included (Unity's "queries hit triggers"), in the order the colliders were enabled.
//   Shapes are read from the transforms when asked, so SyncTransforms has nothing to do.
// - Triggers: after each FixedUpdate, every pair of enabled colliders that overlap, where at
//   least one is a trigger, at least one has a Rigidbody2D (on its GameObject or a parent) and
//   they are not on the same Rigidbody2D, is in contact. A new contact sends OnTriggerEnter2D,
//   a lasting one OnTriggerStay2D, an ended one OnTriggerExit2D. A collider disabled,
//   deactivated or destroyed ends its contacts at once with OnTriggerExit2D. Every layer meets
//   every layer (no collision matrix). Each message goes to every MonoBehaviour on the
//   collider's GameObject and, if elsewhere, on its Rigidbody2D's GameObject, with the other
//   collider as argument (disabled scripts too, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();

        // ---- Queries ----

        /// <summary>An enabled collider (the first one) overlapping the circle, or null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            List<Collider2D> found = Overlapping(Shape2D.Circle(point.x, point.y, radius), layerMask);
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Overlapping(Shape2D.Circle(point.x, point.y, radius), layerMask).ToArray();
        }

        /// <summary>The colliders overlapping a box of <paramref name="size"/> centred on
        /// <paramref name="point"/>, turned by <paramref name="angle"/> degrees.</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            double a = angle * Math.PI / 180.0;
            double ux = Math.Cos(a), uy = Math.Sin(a);
            Shape2D box = Shape2D.Box(point.x, point.y, ux, uy, -uy, ux, Math.Abs(size.x) / 2.0, Math.Abs(size.y) / 2.0);
            return Overlapping(box, layerMask).ToArray();
        }

        /// <summary>Fills <paramref name="results"/> with the colliders containing the point (as
        /// many as fit) and returns how many it filled.</summary>
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
        {
            if (results == null) throw new ArgumentNullException(nameof(results));
            List<Collider2D> found = Overlapping(Shape2D.Circle(point.x, point.y, 0), layerMask);
            int n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        /// <summary>Every collider the segment from start to end crosses, nearest first; the
        /// point is where the segment enters it (the start, for a collider holding the start).</summary>
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            double dx = end.x - start.x, dy = end.y - start.y;
            foreach (Collider2D c in LiveColliders())
            {
                if (!InMask(c, layerMask) || !c.TryGetShape(out Shape2D s)) continue;
                double t = s.SegmentEntry(start.x, start.y, end.x, end.y);
                if (t < 0) continue;
                var point = new Vector2((float)(start.x + dx * t), (float)(start.y + dy * t));
                hits.Add(new RaycastHit2D(c, point, (float)t));
            }
            hits.Sort((a, b) => a.m_Fraction.CompareTo(b.m_Fraction));
            return hits.ToArray();
        }

        /// <summary>Nothing to do: shapes are read from the transforms whenever needed.</summary>
        public static void SyncTransforms() { }

        // ---- The engine's side ----

        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.m_GameObject.m_Layer)) != 0;

        static List<Collider2D> Overlapping(Shape2D shape, int layerMask)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in LiveColliders())
                if (InMask(c, layerMask) && c.TryGetShape(out Shape2D s) && Shape2D.Overlap(shape, s)) found.Add(c);
            return found;
        }

        /// <summary>The enabled colliders on active live objects, in the order they were enabled.</summary>
        internal static List<Collider2D> LiveColliders()
        {
            var live = new List<Collider2D>(s_Colliders.Count);
            foreach (Collider2D c in s_Colliders)
                if (c.m_On && !c.m_Destroyed) live.Add(c);
            return live;
        }

        internal static void Register(Collider2D c)
        {
            if (!s_Colliders.Contains(c)) s_Colliders.Add(c);
        }

        /// <summary>The collider leaves physics: each of its contacts ends now with
        /// OnTriggerExit2D on both sides.</summary>
        internal static void Unregister(Collider2D c)
        {
            s_Colliders.Remove(c);
            if (c.m_Touching == null || c.m_Touching.Count == 0) return;
            var others = new List<Collider2D>(c.m_Touching);
            foreach (Collider2D other in others)
            {
                if (!c.m_Touching.Remove(other)) continue;
                other.m_Touching?.Remove(c);
                SendPair(c, other, Message.Exit);
            }
        }

        enum Message { Enter, Stay, Exit }

        static bool CanTrigger(Collider2D a, Collider2D b)
        {
            if (!a.isTrigger && !b.isTrigger) return false;
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (ra == null && rb == null) return false;
            if (ra != null && ReferenceEquals(ra, rb)) return false;
            return true;
        }

        /// <summary>The trigger pass of a fixed step: contacts begin, last and end.</summary>
        internal static void Simulate()
        {
            List<Collider2D> live = LiveColliders();
            int n = live.Count;
            var shapes = new Shape2D[n];
            var ok = new bool[n];
            for (int i = 0; i < n; i++) ok[i] = live[i].TryGetShape(out shapes[i]);

            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            var stayed = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < n; i++)
            {
                if (!ok[i]) continue;
                for (int j = i + 1; j < n; j++)
                {
                    if (!ok[j]) continue;
                    Collider2D a = live[i], b = live[j];
                    if (!Shape2D.BoundsOverlap(shapes[i], shapes[j])) continue;
                    if (!CanTrigger(a, b)) continue;
                    if (!Shape2D.Overlap(shapes[i], shapes[j])) continue;
                    now.Add((a, b));
                    if (a.m_Touching != null && a.m_Touching.Contains(b)) stayed.Add((a, b));
                    else entered.Add((a, b));
                }
            }

            var exited = new List<(Collider2D, Collider2D)>();
            foreach (Collider2D a in live)
            {
                if (a.m_Touching == null) continue;
                foreach (Collider2D b in a.m_Touching)
                {
                    if (a.m_InstanceID > b.m_InstanceID && b.m_Touching != null && b.m_On) continue; // seen from b
                    if (!now.Contains((a, b)) && !now.Contains((b, a))) exited.Add((a, b));
                }
            }

            foreach ((Collider2D a, Collider2D b) in exited)
            {
                a.m_Touching?.Remove(b);
                b.m_Touching?.Remove(a);
            }
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                // A handler may have switched one of them off since.
                if (!a.m_On || !b.m_On || a.m_Destroyed || b.m_Destroyed) continue;
                (a.m_Touching ??= new HashSet<Collider2D>()).Add(b);
                (b.m_Touching ??= new HashSet<Collider2D>()).Add(a);
                SendPair(a, b, Message.Enter);
            }
            foreach ((Collider2D a, Collider2D b) in stayed)
                if (a.m_Touching != null && a.m_Touching.Contains(b)) SendPair(a, b, Message.Stay);
            foreach ((Collider2D a, Collider2D b) in exited)
                SendPair(a, b, Message.Exit);
        }

        static void SendPair(Collider2D a, Collider2D b, Message message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }

        /// <summary>The message to the scripts on <paramref name="self"/>'s GameObject (and its
        /// rigidbody's, if elsewhere), about <paramref name="other"/>.</summary>
        static void Send(Collider2D self, Collider2D other, Message message)
        {
            GameObject go = self.m_GameObject;
            if (go == null || go.m_Destroyed) return;
            SendTo(go, other, message);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.m_GameObject, go)) SendTo(rb.m_GameObject, other, message);
        }

        static void SendTo(GameObject go, Collider2D other, Message message)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Awoken) continue;
                MessageTable t = mb.Messages;
                var m = message == Message.Enter ? t.OnTriggerEnter2D : message == Message.Stay ? t.OnTriggerStay2D : t.OnTriggerExit2D;
                Engine.Send(mb, m, other, true);
            }
        }

        internal static void Reset()
        {
            foreach (Collider2D c in s_Colliders) c.m_Touching = null;
            s_Colliders.Clear();
        }
    }

    /// <summary>What a line query hit: the collider and the point where the line entered it.</summary>
    public struct RaycastHit2D
    {
        readonly Collider2D m_Collider;
        readonly Vector2 m_Point;
        internal readonly float m_Fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float fraction)
        {
            m_Collider = collider;
            m_Point = point;
            m_Fraction = fraction;
        }

        public Collider2D collider => m_Collider;
        public Vector2 point => m_Point;
    }

    /// <summary>Filters the results of Collider2D.OverlapCollider. With useLayerMask only
    /// colliders on a layer in layerMask count; trigger colliders count only with useTriggers.
    /// The default filters out triggers and no layer.</summary>
    [Serializable]
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        /// <summary>Filters by the layer mask from now on (sets layerMask and useLayerMask).</summary>
        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }

        internal bool Accepts(Collider2D c)
        {
            if (!useTriggers && c.isTrigger) return false;
            if (useLayerMask && (layerMask.value & (1 << c.m_GameObject.m_Layer)) == 0) return false;
            return true;
        }
    }

    /// <summary>A collider's shape in world space: a circle, or a turned rectangle.</summary>
    internal struct Shape2D
    {
        internal bool isCircle;
        internal double cx, cy, r;
        internal double ux, uy, vx, vy, hx, hy;
        internal double minX, minY, maxX, maxY;

        internal static Shape2D Circle(double cx, double cy, double r)
        {
            r = Math.Abs(r);
            return new Shape2D { isCircle = true, cx = cx, cy = cy, r = r, minX = cx - r, maxX = cx + r, minY = cy - r, maxY = cy + r };
        }

        internal static Shape2D Box(double cx, double cy, double ux, double uy, double vx, double vy, double hx, double hy)
        {
            double ex = Math.Abs(ux) * hx + Math.Abs(vx) * hy;
            double ey = Math.Abs(uy) * hx + Math.Abs(vy) * hy;
            return new Shape2D
            {
                isCircle = false, cx = cx, cy = cy, ux = ux, uy = uy, vx = vx, vy = vy, hx = hx, hy = hy,
                minX = cx - ex, maxX = cx + ex, minY = cy - ey, maxY = cy + ey,
            };
        }

        const double Eps = 1e-9;

        internal static bool BoundsOverlap(in Shape2D a, in Shape2D b) =>
            a.minX <= b.maxX + Eps && b.minX <= a.maxX + Eps && a.minY <= b.maxY + Eps && b.minY <= a.maxY + Eps;

        /// <summary>Whether the shapes touch or overlap.</summary>
        internal static bool Overlap(in Shape2D a, in Shape2D b)
        {
            if (!BoundsOverlap(a, b)) return false;
            if (a.isCircle && b.isCircle)
            {
                double dx = a.cx - b.cx, dy = a.cy - b.cy, rr = a.r + b.r;
                return dx * dx + dy * dy <= rr * rr + Eps;
            }
            if (a.isCircle) return CircleBox(a, b);
            if (b.isCircle) return CircleBox(b, a);
            return BoxBox(a, b);
        }

        static bool CircleBox(in Shape2D c, in Shape2D box)
        {
            double dx = c.cx - box.cx, dy = c.cy - box.cy;
            double lx = dx * box.ux + dy * box.uy, ly = dx * box.vx + dy * box.vy;
            double qx = Math.Max(-box.hx, Math.Min(box.hx, lx)), qy = Math.Max(-box.hy, Math.Min(box.hy, ly));
            double ex = lx - qx, ey = ly - qy;
            return ex * ex + ey * ey <= c.r * c.r + Eps;
        }

        static bool BoxBox(in Shape2D a, in Shape2D b)
        {
            return !Separated(a, b, a.ux, a.uy) && !Separated(a, b, a.vx, a.vy)
                && !Separated(a, b, b.ux, b.uy) && !Separated(a, b, b.vx, b.vy);
        }

        static bool Separated(in Shape2D a, in Shape2D b, double ax, double ay)
        {
            double d = Math.Abs((b.cx - a.cx) * ax + (b.cy - a.cy) * ay);
            double ra = a.hx * Math.Abs(a.ux * ax + a.uy * ay) + a.hy * Math.Abs(a.vx * ax + a.vy * ay);
            double rb = b.hx * Math.Abs(b.ux * ax + b.uy * ay) + b.hy * Math.Abs(b.vx * ax + b.vy * ay);
            return d > ra + rb + Eps;
        }

        /// <summary>The fraction (0..1) along the segment where it enters the shape; 0 when the
        /// start is inside; -1 when it misses.</summary>
        internal double SegmentEntry(double x0, double y0, double x1, double y1)
        {
            double dx = x1 - x0, dy = y1 - y0;
            if (isCircle)
            {
                double fx = x0 - cx, fy = y0 - cy;
                double c = fx * fx + fy * fy - r * r;
                if (c <= Eps) return 0;
                double a = dx * dx + dy * dy;
                if (a < 1e-18) return -1;
                double b = 2 * (fx * dx + fy * dy);
                double disc = b * b - 4 * a * c;
                if (disc < 0) return -1;
                double t = (-b - Math.Sqrt(disc)) / (2 * a);
                return t >= 0 && t <= 1 ? t : -1;
            }
            // The segment in the box's frame, clipped against its slabs.
            double px = (x0 - cx) * ux + (y0 - cy) * uy, py = (x0 - cx) * vx + (y0 - cy) * vy;
            double qx = dx * ux + dy * uy, qy = dx * vx + dy * vy;
            double tMin = 0, tMax = 1;
            if (!Clip(px, qx, hx, ref tMin, ref tMax) || !Clip(py, qy, hy, ref tMin, ref tMax)) return -1;
            return tMin;
        }

        static bool Clip(double p, double q, double h, ref double tMin, ref double tMax)
        {
            if (Math.Abs(q) < 1e-18) return p >= -h - Eps && p <= h + Eps;
            double t1 = (-h - p) / q, t2 = (h - p) / q;
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > tMin) tMin = t1;
            if (t2 < tMax) tMax = t2;
            return tMin <= tMax + Eps;
        }
    }
}

// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Transform: local position, rotation and scale, a parent and ordered children. World values
// compose through the parents: position = parent.position + parent.rotation * (parent's lossy
// scale * localPosition), rotation = parent.rotation * localRotation, lossy scale = the product
// of the scales (exact for the 2D game: rotations about z and scales that do not skew).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

        /// <summary>Transforms come with their GameObject (new GameObject, AddComponent&lt;RectTransform&gt;).</summary>
        internal Transform() { }

        // ---- Hierarchy ----

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        /// <summary>Makes this a child of <paramref name="parent"/> (last sibling), or a root
        /// when null. With <paramref name="worldPositionStays"/> the world position, rotation
        /// and scale are kept, else the local ones. A child joins its parent's scene.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            CheckAlive();
            if (ReferenceEquals(parent, m_Parent)) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Engine.LogError("Cannot make '" + name + "' a child of itself or of one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = default, worldScale = default;
            Quaternion worldRotation = default;
            if (worldPositionStays)
            {
                worldPosition = position;
                worldRotation = rotation;
                worldScale = lossyScale;
            }
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                SetSceneInTree(this, parent.m_GameObject.m_Scene);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            Engine.RefreshTree(this);
        }

        static void SetSceneInTree(Transform t, SceneData scene)
        {
            t.m_GameObject.m_Scene = scene;
            foreach (Transform child in t.m_Children) SetSceneInTree(child, scene);
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public void SetAsLastSibling()
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Add(this);
        }

        // ---- Local values ----

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = Normalize(value);
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        // ---- World values ----

        public Vector3 position
        {
            get
            {
                if (m_Parent == null) return m_LocalPosition;
                return m_Parent.TransformPoint(m_LocalPosition);
            }
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                m_LocalPosition = m_Parent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                if (m_Parent == null) return m_LocalRotation;
                return Normalize(m_Parent.rotation * m_LocalRotation);
            }
            set
            {
                value = Normalize(value);
                if (m_Parent == null) { m_LocalRotation = value; return; }
                m_LocalRotation = Normalize(Quaternion.Inverse(m_Parent.rotation) * value);
            }
        }

        /// <summary>The world rotation as Euler angles in degrees ([0, 360)).</summary>
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>The world scale (product of the local scales up the hierarchy).</summary>
        internal Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null) return m_LocalScale;
                return Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
            }
        }

        /// <summary>The object's y axis in world space; setting it rotates the object so that
        /// its y axis points along the value.</summary>
        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        internal Vector3 TransformPoint(Vector3 local)
        {
            return position + rotation * Vector3.Scale(lossyScale, local);
        }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = Quaternion.Inverse(rotation) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (n < 1e-12) return Quaternion.identity;
            if (Math.Abs(n - 1.0) < 1e-7) return q;
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }
    }

    /// <summary>Unity's general engine exception.</summary>
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

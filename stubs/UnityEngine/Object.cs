// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Object: names, Unity's null (a destroyed object equals null and converts to false),
// Instantiate (a serialized copy, see Instantiation.cs), Destroy (deferred to the end of the
// frame) and the Find functions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceID;

        [NonSerialized] internal int m_InstanceID;
        [NonSerialized] string m_Name;
        /// <summary>Destroyed for good: compares equal to null from then on.</summary>
        [NonSerialized] internal bool m_Destroyed;
        /// <summary>Destroy was called; the object goes at the end of the frame.</summary>
        [NonSerialized] internal bool m_DestroyQueued;

        public Object()
        {
            m_InstanceID = ++s_NextInstanceID;
        }

        internal static int NewInstanceID() => ++s_NextInstanceID;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name ?? "";
        internal virtual void SetName(string value) { m_Name = value; }

        /// <summary>True for a null reference and for a destroyed object.</summary>
        internal static bool IsNullLike(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static implicit operator bool(Object exists) => !IsNullLike(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNullLike(x), yNull = IsNullLike(y);
            if (xNull && yNull) return true;
            if (xNull || yNull) return false;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && IsNullLike(this);
        }

        public override int GetHashCode() => m_InstanceID;

        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiation.Instantiate(original, null, false, default, default);
        }

        /// <summary>The copy is made a child of <paramref name="parent"/>, its local position,
        /// rotation and scale those of the original (Unity's default, not world space).</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiation.Instantiate(original, parent, false, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiation.Instantiate(original, null, true, position, rotation);
        }

        // ---- Destroy ----

        /// <summary>Destroys the object at the end of the frame: a GameObject with its
        /// components and children, a component alone, or an asset. OnDisable (if enabled) then
        /// OnDestroy run then; until then the object is still there.</summary>
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        // ---- Find ----

        /// <summary>The first component of type T on an active GameObject in the loaded scenes
        /// (creation order), or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindAll<T>()) return found;
            return null;
        }

        /// <summary>All components of type T on active GameObjects in the loaded scenes (or,
        /// when T is GameObject, the active GameObjects), in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.FindAll<T>()).ToArray();
        }
    }

    /// <summary>Thrown on using a destroyed object's GameObject, Transform or components, as
    /// Unity does.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}

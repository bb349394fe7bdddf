// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// MonoBehaviour: the game's scripts. Unity's messages (Awake, Start, Update, ...) are found by
// name, at any access level and on base classes, and called by the engine (Engine.cs).
// Coroutines run on the MonoBehaviour that started them and stop when its GameObject is
// deactivated or it is destroyed (not when it is merely disabled).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal List<Coroutine> m_Coroutines;
        [NonSerialized] MessageTable m_Messages;

        internal MessageTable Messages => m_Messages ??= MessageTable.For(GetType());

        /// <summary>Runs the routine at once up to its first yield, then as the frame loop
        /// resumes it. On an inactive GameObject it does not start (Unity logs an error) and
        /// null is returned.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            CheckAlive();
            if (!m_GameObject.activeInHierarchy || !m_GameObject.IsLive || m_Dying)
            {
                Engine.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        /// <summary>Stops a coroutine started on this MonoBehaviour; null does nothing.</summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            if (!ReferenceEquals(routine.m_Owner, this)) return;
            CoroutineRunner.Stop(routine);
        }

        internal void StopAllCoroutinesInternal()
        {
            if (m_Coroutines == null || m_Coroutines.Count == 0) return;
            foreach (Coroutine c in m_Coroutines.ToArray()) CoroutineRunner.Stop(c);
            m_Coroutines.Clear();
        }

        internal override void EngineAwake()
        {
            Engine.BehaviourAwoken(this);
            Engine.Send(this, Messages.Awake);
        }

        internal override void EngineEnable() => Engine.Send(this, Messages.OnEnable);
        internal override void EngineDisable() => Engine.Send(this, Messages.OnDisable);
        internal override void EngineDestroy() => Engine.Send(this, Messages.OnDestroy);
    }

    /// <summary>The Unity messages a script type defines (null where it defines none).</summary>
    internal sealed class MessageTable
    {
        static readonly Dictionary<Type, MessageTable> s_Cache = new Dictionary<Type, MessageTable>();

        internal MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy;
        internal MethodInfo OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D;

        internal static MessageTable For(Type type)
        {
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(type, out MessageTable table))
                {
                    table = new MessageTable
                    {
                        Awake = Find(type, "Awake", false),
                        Start = Find(type, "Start", false),
                        Update = Find(type, "Update", false),
                        FixedUpdate = Find(type, "FixedUpdate", false),
                        LateUpdate = Find(type, "LateUpdate", false),
                        OnEnable = Find(type, "OnEnable", false),
                        OnDisable = Find(type, "OnDisable", false),
                        OnDestroy = Find(type, "OnDestroy", false),
                        OnTriggerEnter2D = Find(type, "OnTriggerEnter2D", true),
                        OnTriggerStay2D = Find(type, "OnTriggerStay2D", true),
                        OnTriggerExit2D = Find(type, "OnTriggerExit2D", true),
                    };
                    s_Cache[type] = table;
                }
                return table;
            }
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) ||
            t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);

        /// <summary>The most derived instance method of that name taking no parameter (or, for
        /// the trigger messages, one Collider2D, or none), declared below MonoBehaviour (or ScriptableObject).</summary>
        static MethodInfo Find(Type type, string name, bool collider)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo withNone = null, withCollider = null;
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) withNone = m;
                    else if (collider && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))) withCollider = m;
                }
                if (withCollider != null) return withCollider;
                if (withNone != null) return withNone;
            }
            return null;
        }
    }
}

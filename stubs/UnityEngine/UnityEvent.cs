// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// UnityEvent and UnityAction as Unity defines them: listeners added in code (runtime, not
// serialized) and persistent listeners (serialized with the event, so Instantiate copies them
// with their object, the target remapped like any Object reference). Invoke calls the
// persistent listeners first, then the runtime ones, from a snapshot taken when the listeners
// last changed; a listener whose target is a destroyed Object is skipped, as in Unity. The
// game adds no runtime listener to events of two or three arguments, so those have none.
//
// The stand-in's own API, for the host (what the inspector does in Unity):
//   AddPersistentListener(target, methodName)          the event's arguments, or none
//   AddPersistentListener(target, methodName, constant) one float/bool argument
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>How a persistent listener is called: with the event's arguments, with none, or
    /// with one constant argument of the given kind.</summary>
    public enum PersistentListenerMode { EventDefined, Void, Float, Bool }

    /// <summary>A listener set as in the inspector: a target Object, a method name and, in the
    /// constant modes, the argument. Serialized with its event.</summary>
    [Serializable]
    internal sealed class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal bool m_BoolArgument;

        [NonSerialized] MethodInfo m_Method;
        [NonSerialized] Type m_MethodTargetType;

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                                   BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The parameter types the method must take in this call's mode.</summary>
        internal Type[] ArgumentTypes(Type[] eventTypes)
        {
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: return eventTypes;
                case PersistentListenerMode.Void: return Type.EmptyTypes;
                case PersistentListenerMode.Float: return new[] { typeof(float) };
                case PersistentListenerMode.Bool: return new[] { typeof(bool) };
                default: return null;
            }
        }

        /// <summary>The method named <paramref name="name"/> on the type or a base type taking
        /// exactly the given parameter types, else one whose parameters accept them.</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type[] argumentTypes)
        {
            MethodInfo assignable = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != argumentTypes.Length) continue;
                    bool exact = true, fits = true;
                    for (int i = 0; i < ps.Length; i++)
                    {
                        Type p = ps[i].ParameterType;
                        if (p != argumentTypes[i]) exact = false;
                        if (p.IsByRef || !p.IsAssignableFrom(argumentTypes[i])) { fits = false; break; }
                    }
                    if (!fits) continue;
                    if (exact) return m;
                    assignable ??= m;
                }
            }
            return assignable;
        }

        MethodInfo Resolve(Type[] eventTypes)
        {
            Type targetType = m_Target.GetType();
            if (m_Method == null || m_MethodTargetType != targetType)
            {
                m_Method = FindMethod(targetType, m_MethodName, ArgumentTypes(eventTypes));
                m_MethodTargetType = targetType;
            }
            return m_Method;
        }

        internal void Invoke(object[] eventArguments, Type[] eventTypes)
        {
            // A missing or destroyed target: Unity skips the call.
            if (m_Target == null) return;
            MethodInfo method = Resolve(eventTypes);
            if (method == null)
                throw new MissingMethodException(
                    "Persistent listener: no method " + m_MethodName + " for mode " + m_Mode + " on " + m_Target.GetType().Name + ".");
            object[] arguments;
            switch (m_Mode)
            {
                case PersistentListenerMode.EventDefined: arguments = eventArguments; break;
                case PersistentListenerMode.Void: arguments = null; break;
                case PersistentListenerMode.Float: arguments = new object[] { m_FloatArgument }; break;
                case PersistentListenerMode.Bool: arguments = new object[] { m_BoolArgument }; break;
                default: return;
            }
            method.Invoke(method.IsStatic ? null : m_Target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized] List<Delegate> m_RuntimeCalls;
        [NonSerialized] Delegate[] m_ExecutingCalls;

        /// <summary>The types of the event's arguments, in order.</summary>
        internal abstract Type[] ParameterTypes { get; }

        List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
        List<Delegate> Runtime => m_RuntimeCalls ??= new List<Delegate>();

        internal void AddCall(Delegate call)
        {
            if (call == null) return;
            Runtime.Add(call);
            m_ExecutingCalls = null;
        }

        internal void RemoveCall(Delegate call)
        {
            if (call == null || m_RuntimeCalls == null) return;
            if (m_RuntimeCalls.RemoveAll(d => ReferenceEquals(d.Target, call.Target) && d.Method == call.Method) > 0)
                m_ExecutingCalls = null;
        }

        /// <summary>The runtime listeners as they stand; a change during an Invoke does not
        /// affect that Invoke.</summary>
        internal Delegate[] PrepareInvoke()
        {
            if (m_ExecutingCalls == null)
                m_ExecutingCalls = m_RuntimeCalls == null ? Array.Empty<Delegate>() : m_RuntimeCalls.ToArray();
            return m_ExecutingCalls;
        }

        internal bool HasPersistentCalls => m_PersistentCalls != null && m_PersistentCalls.Count > 0;

        internal void InvokePersistent(object[] arguments)
        {
            if (!HasPersistentCalls) return;
            Type[] types = ParameterTypes;
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                call.Invoke(arguments, types);
        }

        /// <summary>A runtime listener runs unless its target is a destroyed Object.</summary>
        internal static bool AllowInvoke(Delegate call)
        {
            object target = call.Target;
            if (target is Object obj) return obj != null;
            return true;
        }

        // ---- The stand-in's own: setting persistent listeners, as the inspector does ----

        /// <summary>Stand-in's own. Adds a persistent listener calling
        /// <paramref name="methodName"/> on <paramref name="target"/> with the event's arguments,
        /// or, failing such a method, with none.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            Type[] types = ParameterTypes;
            if (types.Length > 0 && CanCall(target, methodName, types))
                Add(target, methodName, PersistentListenerMode.EventDefined, null);
            else
                Add(target, methodName, PersistentListenerMode.Void, null);
        }

        /// <summary>Stand-in's own. Adds a persistent listener calling a method of one float
        /// parameter with the constant <paramref name="argument"/>.</summary>
        public void AddPersistentListener(Object target, string methodName, float argument) =>
            Add(target, methodName, PersistentListenerMode.Float, c => c.m_FloatArgument = argument);

        /// <summary>Stand-in's own. As above with a bool constant (e.g. GameObject.SetActive).</summary>
        public void AddPersistentListener(Object target, string methodName, bool argument) =>
            Add(target, methodName, PersistentListenerMode.Bool, c => c.m_BoolArgument = argument);

        static Object RequireTarget(Object target)
        {
            if (target is null) throw new ArgumentNullException(nameof(target));
            return target;
        }

        static bool CanCall(Object target, string methodName, Type[] types) =>
            PersistentCall.FindMethod(RequireTarget(target).GetType(), methodName, types) != null;

        void Add(Object target, string methodName, PersistentListenerMode mode, Action<PersistentCall> set)
        {
            RequireTarget(target);
            if (string.IsNullOrEmpty(methodName)) throw new ArgumentException("A method name is needed.", nameof(methodName));
            var call = new PersistentCall { m_Target = target, m_MethodName = methodName, m_Mode = mode };
            set?.Invoke(call);
            Type[] types = call.ArgumentTypes(ParameterTypes);
            if (PersistentCall.FindMethod(target.GetType(), methodName, types) == null)
                throw new ArgumentException(
                    "No method " + methodName + "(" + string.Join(", ", Array.ConvertAll(types, t => t.Name)) + ") on " +
                    target.GetType().Name + " for a persistent listener in mode " + mode + ".", nameof(methodName));
            Persistent.Add(call);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        internal override Type[] ParameterTypes => Type.EmptyTypes;

        public void AddListener(UnityAction call) => AddCall(call);

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (Delegate call in PrepareInvoke())
                if (AllowInvoke(call)) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        static readonly Type[] s_Types = { typeof(T0) };

        public UnityEvent() { }

        internal override Type[] ParameterTypes => s_Types;

        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            if (HasPersistentCalls) InvokePersistent(new object[] { arg0 });
            foreach (Delegate call in PrepareInvoke())
                if (AllowInvoke(call)) ((UnityAction<T0>)call)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        static readonly Type[] s_Types = { typeof(T0), typeof(T1) };

        public UnityEvent() { }

        internal override Type[] ParameterTypes => s_Types;


        public void Invoke(T0 arg0, T1 arg1)
        {
            if (HasPersistentCalls) InvokePersistent(new object[] { arg0, arg1 });
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        static readonly Type[] s_Types = { typeof(T0), typeof(T1), typeof(T2) };

        public UnityEvent() { }

        internal override Type[] ParameterTypes => s_Types;


        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            if (HasPersistentCalls) InvokePersistent(new object[] { arg0, arg1, arg2 });
        }
    }
}

// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Component (anything on a GameObject) and Behaviour (a component that can be enabled and
// disabled; toggling it runs OnEnable/OnDisable when its GameObject is active).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        /// <summary>Awake has run (or, for engine components, the component has been live).</summary>
        [NonSerialized] internal bool m_Awoken;
        /// <summary>OnEnable has run and OnDisable not since: active, enabled and live.</summary>
        [NonSerialized] internal bool m_On;
        /// <summary>Being destroyed at the end of the frame.</summary>
        [NonSerialized] internal bool m_Dying;

        internal void CheckAlive()
        {
            if (m_Destroyed || m_GameObject == null)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public GameObject gameObject
        {
            get { CheckAlive(); return m_GameObject; }
        }

        public Transform transform
        {
            get { CheckAlive(); return m_GameObject.m_Transform; }
        }

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetName(value);
        }

        public T GetComponent<T>()
        {
            CheckAlive();
            return m_GameObject.GetComponent<T>();
        }

        /// <summary>The first T on this GameObject or a parent, looking at active objects only.</summary>
        public T GetComponentInParent<T>()
        {
            CheckAlive();
            for (Transform t = m_GameObject.m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is T found && !c.m_Destroyed) return found;
            }
            return default;
        }

        /// <summary>Every T on this GameObject and its descendants (depth first), on active
        /// objects only (Unity's includeInactive = false).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            CheckAlive();
            var results = new List<T>();
            Collect(m_GameObject.m_Transform, results);
            return results.ToArray();
        }

        static void Collect<T>(Transform t, List<T> results)
        {
            if (!t.m_GameObject.activeInHierarchy) return;
            t.m_GameObject.CollectComponents(results);
            foreach (Transform child in t.m_Children) Collect(child, results);
        }

        // ---- The engine's hooks (not Unity API) ----

        /// <summary>Whether the component itself is enabled (Behaviours can be switched off).</summary>
        internal virtual bool EnabledSelf => true;

        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshComponent(this);
            }
        }

        /// <summary>Enabled, on an active GameObject, and live (OnEnable has run).</summary>
        internal bool isActiveAndEnabled => m_On && !m_Destroyed;

        internal override bool EnabledSelf => m_Enabled;
    }
}

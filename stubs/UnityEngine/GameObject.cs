// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// GameObject: a named holder of components with a Transform, an active flag and a layer. A
// new root object joins the active scene (or the scene being loaded); a child belongs to its
// parent's scene. Objects under a prefab (Host.Prefab) are never awoken or updated.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal int m_Layer;
        /// <summary>The scene this object belongs to: a loaded scene, the prefab space, or null
        /// (made while no scene was loaded: it lives on, outside every scene).</summary>
        [NonSerialized] internal SceneData m_Scene;
        /// <summary>Being copied by Instantiate: no callbacks yet.</summary>
        [NonSerialized] internal bool m_Constructing;
        /// <summary>Being destroyed at the end of the frame.</summary>
        [NonSerialized] internal bool m_Dying;

        public GameObject(string name) : this(name, false, false) { }

        internal GameObject(string name, bool rectTransform, bool constructing)
        {
            this.name = name;
            m_Constructing = constructing;
            m_Scene = SceneManager.SceneForNewObjects;
            Transform t = rectTransform ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            Engine.RegisterGameObject(this);
        }

        internal void CheckAlive()
        {
            if (m_Destroyed)
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
        }

        public Transform transform
        {
            get { CheckAlive(); return m_Transform; }
        }

        public int layer
        {
            get => m_Layer;
            set
            {
                if (value < 0 || value > 31) throw new ArgumentOutOfRangeException(nameof(value), "A layer is from 0 to 31.");
                m_Layer = value;
            }
        }

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        /// <summary>Awoken, updated and found: not a prefab's, not being built or destroyed.</summary>
        internal bool IsLive => !m_Destroyed && !m_Dying && !m_Constructing && (m_Scene == null || !m_Scene.isPrefabSpace);

        public void SetActive(bool value)
        {
            CheckAlive();
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshTree(m_Transform);
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            CheckAlive();
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (!typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException(type.Name + " is not a Component.", nameof(type));
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return ReplaceWithRectTransform();
            if (type.IsAbstract)
                throw new ArgumentException("Cannot add the abstract component " + type.Name + ".", nameof(type));
            Component c = Instantiation.CreateInstance(type) as Component;
            AttachNewComponent(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void AttachNewComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        RectTransform ReplaceWithRectTransform()
        {
            if (m_Transform is RectTransform rt) return rt;
            Transform old = m_Transform;
            var next = new RectTransform();
            next.m_GameObject = this;
            next.m_LocalPosition = old.m_LocalPosition;
            next.m_LocalRotation = old.m_LocalRotation;
            next.m_LocalScale = old.m_LocalScale;
            next.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = next;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = next;
                next.m_Children.Add(child);
            }
            old.m_Children.Clear();
            m_Components[m_Components.IndexOf(old)] = next;
            m_Transform = next;
            old.m_Destroyed = true;
            return next;
        }

        public T GetComponent<T>()
        {
            CheckAlive();
            foreach (Component c in m_Components)
                if (c is T found && !c.m_Destroyed) return found;
            return default;
        }

        internal void CollectComponents<T>(List<T> results)
        {
            foreach (Component c in m_Components)
                if (c is T found && !c.m_Destroyed) results.Add(found);
        }
    }
}

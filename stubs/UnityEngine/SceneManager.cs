// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Scenes: a scene is built by the builder the host registered under its name
// (Host.RegisterScene). Loading runs the builder in a build scope: the objects it makes belong
// to the new scene, then get their callbacks (Awake/OnEnable; Start on the next frame).
// LoadScene and LoadSceneAsync load at the end of the current frame (so the scene is there
// from the next frame on); UnloadSceneAsync unloads then, destroying the scene's objects
// (OnDisable, OnDestroy). Single loads unload every loaded scene first and make the new one
// active; Additive ones leave the active scene as it is. New root objects join the active
// scene, or the scene being loaded while it loads.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Not a Unity type: a loaded scene's record (Scene is a handle to one).</summary>
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly bool isPrefabSpace;
        internal bool isLoaded;

        internal SceneData(string name, bool isPrefabSpace)
        {
            this.name = name;
            this.isPrefabSpace = isPrefabSpace;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    /// <summary>A handle to a scene: two handles are equal when they name the same load.</summary>
    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;

        public bool Equals(Scene other) => ReferenceEquals(m_Data, other.m_Data);
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Data == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(m_Data);
        public override string ToString() => name ?? "(no scene)";
    }

    public static class SceneManager
    {
        sealed class PendingOperation
        {
            internal bool load;
            internal string name;
            internal LoadSceneMode mode;
            internal SceneData scene;
            internal AsyncOperation operation;
        }

        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<PendingOperation> s_Pending = new List<PendingOperation>();
        static SceneData s_Active;
        static SceneData s_Loading;
        static SceneData s_PrefabSpace = new SceneData("(prefabs)", true);

        /// <summary>Called with the old and the new active scene when the active scene changes.</summary>
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => s_Loaded.Count;

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count) throw new ArgumentException("Invalid scene index " + index + ".", nameof(index));
            return new Scene(s_Loaded[index]);
        }

        /// <summary>The loaded scene of that name, or an invalid Scene.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
                if (s.name == name) return new Scene(s);
            return default;
        }

        public static Scene GetActiveScene() => new Scene(s_Active);

        /// <summary>Makes a loaded scene the active one (where new objects go). False for a scene
        /// that is not loaded.</summary>
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded || !s_Loaded.Contains(scene.m_Data))
            {
                Engine.LogError("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
                return false;
            }
            SetActive(scene.m_Data);
            return true;
        }

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        /// <summary>Loads the scene at the end of this frame; the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode)?.operation;
        }

        /// <summary>Unloads the scene at the end of this frame (its objects are destroyed); null
        /// for a scene that is not loaded.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.isLoaded)
            {
                Engine.LogError("SceneManager.UnloadSceneAsync: the scene is not loaded.");
                return null;
            }
            var op = new PendingOperation { load = false, scene = scene.m_Data, operation = new AsyncOperation() };
            s_Pending.Add(op);
            return op.operation;
        }

        // ---- The engine's side ----

        /// <summary>Where a new root GameObject goes: the scene being loaded, else the active one.</summary>
        internal static SceneData SceneForNewObjects => s_Loading ?? s_Active;

        internal static SceneData PrefabSpace => s_PrefabSpace;

        internal static void RegisterBuilder(string name, Action builder)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A scene needs a name.", nameof(name));
            s_Builders[name] = builder ?? throw new ArgumentNullException(nameof(builder));
        }

        static PendingOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !s_Builders.ContainsKey(sceneName))
            {
                Engine.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (no builder is registered under that name).");
                return null;
            }
            var op = new PendingOperation { load = true, name = sceneName, mode = mode, operation = new AsyncOperation() };
            s_Pending.Add(op);
            return op;
        }

        /// <summary>At the end of a frame: the loads and unloads asked for, in order.</summary>
        internal static void ProcessPending()
        {
            for (int guard = 0; guard < 100 && s_Pending.Count > 0; guard++)
            {
                PendingOperation[] batch = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (PendingOperation op in batch)
                {
                    if (op.load) LoadNow(op.name, op.mode);
                    else UnloadNow(op.scene);
                    op.operation.m_Done = true;
                    Engine.ProcessDestroyQueue();
                }
            }
        }

        /// <summary>Loads a scene now: builds it, then runs the callbacks of what was built.</summary>
        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (!s_Builders.TryGetValue(name, out Action builder))
                throw new InvalidOperationException("No scene builder is registered under '" + name + "'.");
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray()) UnloadNow(old, false);
            }
            var scene = new SceneData(name, false) { isLoaded = true };
            s_Loaded.Add(scene);
            SceneData previousLoading = s_Loading;
            s_Loading = scene;
            try
            {
                Engine.BeginBuild();
                try
                {
                    builder();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                }
                finally
                {
                    Engine.EndBuild();
                }
            }
            finally
            {
                s_Loading = previousLoading;
            }
            if (mode == LoadSceneMode.Single || s_Active == null || !s_Active.isLoaded) SetActive(scene);
        }

        /// <summary>Unloads a scene now: its objects are destroyed (OnDisable, OnDestroy). If it
        /// was active, the first loaded scene becomes active.</summary>
        static void UnloadNow(SceneData scene, bool pickNewActive = true)
        {
            if (!scene.isLoaded) return;
            foreach (GameObject root in Engine.RootsOf(scene))
                if (!root.m_Destroyed) Engine.DestroyNow(root);
            scene.isLoaded = false;
            s_Loaded.Remove(scene);
            if (ReferenceEquals(s_Active, scene))
            {
                if (pickNewActive && s_Loaded.Count > 0) SetActive(s_Loaded[0]);
                else s_Active = null;
            }
        }

        static void SetActive(SceneData scene)
        {
            if (ReferenceEquals(s_Active, scene)) return;
            var previous = new Scene(s_Active);
            s_Active = scene;
            UnityAction<Scene, Scene> handler = activeSceneChanged;
            if (handler == null) return;
            foreach (Delegate d in handler.GetInvocationList())
                Engine.Safe(() => ((UnityAction<Scene, Scene>)d)(previous, new Scene(scene)));
        }

        internal static void Reset()
        {
            foreach (SceneData s in s_Loaded) s.isLoaded = false;
            s_Builders.Clear();
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = null;
            s_Loading = null;
            s_PrefabSpace = new SceneData("(prefabs)", true);
            activeSceneChanged = null;
        }
    }
}

// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Host is NOT Unity: it is the stand-in's own API for the host program, doing what Unity's
// editor and player do around the game: holding settings, building scene objects, prefabs and
// assets in code, registering and starting scenes, running frames and feeding input.
//
// Building. Inside a build scope (`using (Host.Building()) { ... }`) objects
// and assets are made, components added and fields set with no callback. When the outermost
// scope ends, as after Unity loads a scene: null serialized strings/lists/arrays/[Serializable]
// classes are filled in, OnAfterDeserialize runs for everything made in it, then assets get
// Awake/OnEnable, then components (in creation order) get Awake/OnEnable where their
// GameObject is active; Start comes on the first frame. Scene builders run in a build scope of
// their own, their new root objects going to the scene being loaded.
//
// Prefabs. Prefab(name) makes a GameObject in the prefab space: it and its children (made with
// new GameObject and SetParent(prefab.transform) or Instantiate(x, prefab.transform)) are
// never awoken, updated or found; they are only Instantiate sources. Make prefabs inside a
// build scope too (or before anything is started), so that their fields are completed.
//
// Frames. Step() runs one frame of FrameTime (1/60 s) unscaled seconds; see Engine.cs for the
// order inside a frame. Run(seconds) runs frames until that much game time has passed (or
// unscaled time while timeScale is 0), stopping early if Application.Quit was called.
//
// Input. PressKey: the key is down (GetKeyDown and GetKey) in the next frame only.
// Click(button): the mouse button is down in the next frame and up in the frame after.
// SetMouse(world): the mouse position, in world units (the camera maps screen = world).
//
// Physics. Layers: "Default" = 0, "Enemy" = 7, Unity's built-in 1, 2, 4, 5; add more with
// Layers.Set(index, name). A pair of colliders reports triggers only if one is a trigger and
// one has a Rigidbody2D on its GameObject or a parent; every layer meets every layer.
//
// Exceptions thrown by game callbacks are caught, written to ErrorOutput and kept in
// Exceptions; the engine carries on, as Unity does.
//
// All state is static: one game at a time per process. Reset() starts afresh (tests running
// several games in one process must not run them in parallel).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static int s_RandomSeed;
        static System.Random s_Rng = new System.Random(0);

        // ---- Settings (kept across Reset) ----

        /// <summary>The seed of UnityEngine.Random. Setting it (and Reset) restarts Rng from it.</summary>
        public static int RandomSeed
        {
            get => s_RandomSeed;
            set
            {
                s_RandomSeed = value;
                s_Rng = new System.Random(value);
            }
        }

        /// <summary>The generator behind UnityEngine.Random.</summary>
        public static System.Random Rng => s_Rng;

        /// <summary>Application.persistentDataPath and dataPath (default ./save under the
        /// working directory, made when first asked for).</summary>
        public static string DataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");

        /// <summary>Application.version.</summary>
        public static string Version { get; set; } = "1.0";

        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;

        /// <summary>The unscaled length of a frame in seconds.</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>Where Debug.Log writes (null: standard output).</summary>
        public static TextWriter LogOutput { get; set; }

        /// <summary>Where caught exceptions and engine errors are written (null: standard error).</summary>
        public static TextWriter ErrorOutput { get; set; }

        internal static TextWriter LogWriter => LogOutput ?? Console.Out;
        internal static TextWriter ErrorWriter => ErrorOutput ?? Console.Error;

        // ---- State ----

        /// <summary>Application.Quit was called.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions thrown by game code that the engine caught since the last Reset.</summary>
        public static IReadOnlyList<Exception> Exceptions => Engine.Exceptions;
        /// <summary>Forgets all scenes, scene builders, objects, assets, prefabs, coroutines,
        /// time, input and errors (old objects become Unity null, with no callback); restarts
        /// Rng from RandomSeed and the layer table from its defaults. Settings are kept.</summary>
        public static void Reset()
        {
            Engine.Reset();
            s_Rng = new System.Random(s_RandomSeed);
            QuitRequested = false;
        }

        // ---- Building ----

        /// <summary>A build scope that ends when disposed.</summary>
        public static IDisposable Building()
        {
            Engine.BeginBuild();
            return new BuildScope();
        }

        sealed class BuildScope : IDisposable
        {
            bool m_Ended;

            public void Dispose()
            {
                if (m_Ended) return;
                m_Ended = true;
                Engine.EndBuild();
            }
        }

        /// <summary>A GameObject in the prefab space (no scene): never awoken, updated or found,
        /// only copied by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name, false, true);
            go.m_Scene = SceneManager.PrefabSpace;
            go.m_Constructing = false;
            return go;
        }

        /// <summary>A new asset of type T. In a build scope it is completed and gets
        /// OnAfterDeserialize, Awake and OnEnable when the scope ends; outside one, at once.</summary>
        public static T Asset<T>(string name = null) where T : ScriptableObject => (T)Asset(typeof(T), name);

        public static ScriptableObject Asset(Type type, string name = null)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("A concrete ScriptableObject type is needed.", nameof(type));
            var asset = (ScriptableObject)Instantiation.CreateInstance(type);
            asset.name = name ?? type.Name;
            if (Engine.BuildDepth > 0) Engine.RecordBuilt(asset);
            else
            {
                Instantiation.PrepareLoaded(asset);
                asset.EngineLoad();
            }
            return asset;
        }

        // ---- Scenes ----

        /// <summary>Registers the builder that makes the scene's objects when it is loaded. It
        /// runs in a build scope; the root objects it makes belong to the scene.</summary>
        public static void RegisterScene(string name, Action builder) => SceneManager.RegisterBuilder(name, builder);

        /// <summary>Loads the first scene, as Unity's player does at launch: built and awoken
        /// now (Single, made active); its Start calls come with the first frame.</summary>
        public static void Start(string firstScene)
        {
            if (Engine.InFrame) throw new InvalidOperationException("Host.Start was called from inside a frame.");
            SceneManager.LoadNow(firstScene, LoadSceneMode.Single);
            Engine.ProcessDestroyQueue();
        }

        // ---- Frames ----

        /// <summary>Runs one frame.</summary>
        public static void Step() => Engine.Step(FrameTime);

        /// <summary>Runs frames until <paramref name="seconds"/> of game time have passed
        /// (unscaled time for the frames run while timeScale is 0), or Application.Quit.</summary>
        public static void Run(float seconds)
        {
            double remaining = seconds;
            while (remaining > 1e-6 && !QuitRequested)
            {
                float scale = Time.timeScale;
                Step();
                remaining -= scale > 0f ? FrameTime * scale : FrameTime;
            }
        }

        // ---- Input ----

        /// <summary>The key is down (GetKeyDown and GetKey) in the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        /// <summary>Mouse button 0 (left), 1 (right) or 2: down in the next frame, up in the one after.</summary>
        public static void Click(int button) => Input.Click(button);

        /// <summary>Moves the mouse over the world point (the screen maps one to one to the world).</summary>
        public static void SetMouse(Vector2 world) => Input.SetMousePosition(new Vector3(world.x, world.y, 0f));
    }
}

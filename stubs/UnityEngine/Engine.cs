// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Not a Unity type: the stand-in's engine core. It keeps the live objects, runs the callbacks
// (Awake/OnEnable/Start/Update/.../OnDisable/OnDestroy) as Unity's player loop does, and runs
// one frame at a time for the host (Host.Step):
//   1. fixed steps while the fixed clock is behind the game clock (none while timeScale is 0):
//      pending Starts, FixedUpdate, physics triggers (Physics2D), WaitForFixedUpdate coroutines;
//   2. pending Starts (objects made since the last frame start before their first Update);
//   3. Update; coroutines waiting on null, WaitForSeconds or an AsyncOperation; LateUpdate;
//   4. the end of the frame: Destroy calls take effect, then scene loads and unloads.
// Every callback is called inside a try/catch: an exception is reported (Host.Exceptions and
// the error output) and the engine carries on, as Unity logs it and carries on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();

        // The build scope (Host.Build): no callbacks until it ends.
        internal static int BuildDepth;
        static readonly List<Object> s_Built = new List<Object>();
        static readonly HashSet<Object> s_BuiltSet = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly List<Object> s_Touched = new List<Object>();

        internal static int Frame;
        internal static bool InFrame;
        /// <summary>Inside a fixed step: Time.time and Time.deltaTime read the fixed clock.</summary>
        internal static bool InFixed;
        /// <summary>Inside a fixed step, before its WaitForFixedUpdate resumptions.</summary>
        internal static bool BeforeWaitForFixedUpdate;
        /// <summary>Fixed steps begun so far.</summary>
        internal static long FixedStep;

        internal static readonly List<Exception> Exceptions = new List<Exception>();

        // ---- Registration ----

        internal static void RegisterGameObject(GameObject go) => s_Objects.Add(go);

        internal static void RegisterAsset(ScriptableObject so) => s_Assets.Add(so);

        internal static void BehaviourAwoken(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
            s_PendingStart.Add(mb);
        }

        /// <summary>A component just added by AddComponent.</summary>
        internal static void ComponentAdded(Component c)
        {
            if (BuildDepth > 0) { RecordBuilt(c); return; }
            Instantiation.PrepareLoaded(c);
            RefreshComponentNow(c);
        }

        /// <summary>An object made inside a build scope: prepared and awoken when it ends.</summary>
        internal static void RecordBuilt(Object o)
        {
            if (s_BuiltSet.Add(o)) s_Built.Add(o);
        }

        // ---- Activation: Awake, OnEnable, OnDisable ----

        /// <summary>Brings the callbacks of the object and its descendants in line with their
        /// state (active in hierarchy, enabled, live): Awake and OnEnable for what has become
        /// active, OnDisable for what has not, coroutines stopped on inactive objects.</summary>
        internal static void RefreshTree(Transform t)
        {
            if (BuildDepth > 0) { s_Touched.Add(t.m_GameObject); return; }
            RefreshTreeNow(t);
        }

        static void RefreshTreeNow(Transform t)
        {
            GameObject go = t.m_GameObject;
            if (go.m_Destroyed) return;
            RefreshGameObjectNow(go);
            foreach (Transform child in t.m_Children.ToArray())
                if (ReferenceEquals(child.m_Parent, t)) RefreshTreeNow(child);
        }

        static void RefreshGameObjectNow(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) RefreshComponentNow(c);
            if (!go.IsLive || !go.activeInHierarchy)
            {
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) mb.StopAllCoroutinesInternal();
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (BuildDepth > 0)
            {
                if (!s_BuiltSet.Contains(c)) s_Touched.Add(c);
                return;
            }
            RefreshComponentNow(c);
        }

        static bool ShouldRun(Component c)
        {
            GameObject go = c.m_GameObject;
            return go != null && !c.m_Destroyed && !c.m_Dying && go.IsLive && go.activeInHierarchy;
        }

        internal static void RefreshComponentNow(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null) return;
            if (ShouldRun(c))
            {
                if (!c.m_Awoken)
                {
                    c.m_Awoken = true;
                    c.EngineAwake();
                    if (!ShouldRun(c)) return;
                }
                if (c.EnabledSelf)
                {
                    if (!c.m_On)
                    {
                        c.m_On = true;
                        c.EngineEnable();
                    }
                }
                else if (c.m_On)
                {
                    c.m_On = false;
                    c.EngineDisable();
                }
            }
            else if (c.m_On)
            {
                c.m_On = false;
                c.EngineDisable();
            }
        }

        // ---- The build scope ----

        internal static void BeginBuild() => BuildDepth++;

        /// <summary>Ends a build scope. At the outermost end: serialized data is completed and
        /// OnAfterDeserialize runs for everything made in it, then assets get Awake/OnEnable,
        /// then components (creation order) get Awake/OnEnable where active.</summary>
        internal static void EndBuild()
        {
            if (BuildDepth <= 0) throw new InvalidOperationException("No build scope to end.");
            if (--BuildDepth > 0) return;
            Object[] built = s_Built.ToArray();
            s_Built.Clear();
            s_BuiltSet.Clear();
            Object[] touched = s_Touched.ToArray();
            s_Touched.Clear();

            foreach (Object o in built)
                if (!o.m_Destroyed) Instantiation.PrepareLoaded(o);
            foreach (Object o in built)
                if (o is ScriptableObject so) so.EngineLoad();
            foreach (Object o in built)
                if (o is Component c) RefreshComponentNow(c);
            foreach (Object o in touched)
            {
                if (o.m_Destroyed) continue;
                if (o is GameObject go) RefreshTreeNow(go.m_Transform);
                else if (o is Component c) RefreshComponentNow(c);
            }
        }

        // ---- Messages ----

        const BindingFlags InvokeFlags = BindingFlags.DoNotWrapExceptions;

        /// <summary>Calls a message if the script has it; a returned IEnumerator is started as a
        /// coroutine (Start may be one). Exceptions are reported, not thrown.</summary>
        internal static void Send(Object target, MethodInfo method, object argument = null, bool hasArgument = false)
        {
            if (method == null) return;
            object result;
            try
            {
                object[] args = hasArgument && method.GetParameters().Length == 1 ? new[] { argument } : null;
                result = method.Invoke(target, InvokeFlags, null, args, null);
            }
            catch (Exception e)
            {
                ReportException(e);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb && !mb.m_Destroyed)
                mb.StartCoroutine(routine);
        }

        /// <summary>Runs a piece of game code (an event handler, a callback), reporting an
        /// exception instead of throwing it.</summary>
        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { ReportException(e); }
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Exceptions.Add(e);
            LogError(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static void LogError(string message) => Host.ErrorWriter.WriteLine(message);

        // ---- Start, Update and the frame ----

        static void RunPendingStarts()
        {
            for (int guard = 0; guard < 1000 && s_PendingStart.Count > 0; guard++)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                var waiting = new List<MonoBehaviour>();
                bool startedAny = false;
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_Destroyed || mb.m_Started) continue;
                    if (mb.m_On)
                    {
                        mb.m_Started = true;
                        startedAny = true;
                        Send(mb, mb.Messages.Start);
                    }
                    else waiting.Add(mb);
                }
                s_PendingStart.InsertRange(0, waiting);
                if (!startedAny) break;
            }
        }

        static void CallAll(Func<MessageTable, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_On || !mb.m_Started) continue;
                MethodInfo m = pick(mb.Messages);
                if (m != null) Send(mb, m);
            }
        }

        /// <summary>One frame (see the top of this file).</summary>
        internal static void Step(float unscaledDeltaTime)
        {
            if (InFrame) throw new InvalidOperationException("Host.Step was called from inside a frame.");
            if (BuildDepth > 0) throw new InvalidOperationException("Host.Step was called inside a build scope.");
            InFrame = true;
            try
            {
                Frame++;
                Input.BeginFrame();
                Time.BeginFrame(unscaledDeltaTime);

                while (Time.NextFixedStepDue())
                {
                    Time.BeginFixedStep();
                    FixedStep++;
                    InFixed = true;
                    BeforeWaitForFixedUpdate = true;
                    RunPendingStarts();
                    CallAll(t => t.FixedUpdate);
                    Physics2D.Simulate();
                    BeforeWaitForFixedUpdate = false;
                    CoroutineRunner.ResumeFixed();
                    InFixed = false;
                }

                RunPendingStarts();
                CallAll(t => t.Update);
                CoroutineRunner.ResumeFrame();
                CallAll(t => t.LateUpdate);

                EndOfFrame();
                Input.EndFrame();
            }
            finally
            {
                InFrame = false;
                InFixed = false;
                BeforeWaitForFixedUpdate = false;
            }
        }

        /// <summary>Destroys take effect, then scene loads and unloads.</summary>
        internal static void EndOfFrame()
        {
            ProcessDestroyQueue();
            SceneManager.ProcessPending();
            ProcessDestroyQueue();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Assets.RemoveAll(a => a.m_Destroyed);
            CoroutineRunner.Compact();
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object o)
        {
            if (Object.IsNullLike(o) || o.m_DestroyQueued) return;
            o.m_DestroyQueued = true;
            s_DestroyQueue.Add(o);
        }

        internal static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 10000 && s_DestroyQueue.Count > 0; guard++)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        /// <summary>Destroys at once: OnDisable (what is enabled), then OnDestroy (what was
        /// awoken), then the object is gone (Unity null).</summary>
        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            switch (o)
            {
                case GameObject go:
                    DestroyGameObjectNow(go);
                    break;
                case Transform _:
                    o.m_DestroyQueued = false;
                    LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponentNow(c);
                    break;
                case ScriptableObject so:
                    so.EngineUnload();
                    so.m_Destroyed = true;
                    break;
                default:
                    o.m_Destroyed = true;
                    break;
            }
        }

        static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children) CollectTree(child, into);
        }

        static void DestroyGameObjectNow(GameObject root)
        {
            var tree = new List<GameObject>();
            CollectTree(root.m_Transform, tree);
            foreach (GameObject go in tree) go.m_Dying = true;
            foreach (GameObject go in tree) RefreshGameObjectNow(go);
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) c.EngineDestroy();
            Transform parent = root.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(root.m_Transform);
                root.m_Transform.m_Parent = null;
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
        }

        static void DestroyComponentNow(Component c)
        {
            if (c.m_GameObject == null || c.m_GameObject.m_Destroyed) { c.m_Destroyed = true; return; }
            c.m_Dying = true;
            RefreshComponentNow(c);
            if (c is MonoBehaviour mb) mb.StopAllCoroutinesInternal();
            if (c.m_Awoken) c.EngineDestroy();
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        // ---- Finding ----

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
            {
                foreach (ScriptableObject so in s_Assets.ToArray())
                    if (!so.m_Destroyed && so is T found) yield return found;
                yield break;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                if (go is T self) { yield return self; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && c is T found) yield return found;
            }
        }

        /// <summary>The live root GameObjects of a scene, in creation order.</summary>
        internal static List<GameObject> RootsOf(SceneData scene)
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.m_Scene == scene && go.m_Transform.m_Parent == null) roots.Add(go);
            return roots;
        }

        // ---- Reset ----

        /// <summary>Forgets every object (each becomes Unity null, with no callback) and every
        /// piece of engine state.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_Assets) so.m_Destroyed = true;
            foreach (Object o in s_DestroyQueue) o.m_Destroyed = true;
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Assets.Clear();
            s_DestroyQueue.Clear();
            BuildDepth = 0;
            s_Built.Clear();
            s_BuiltSet.Clear();
            s_Touched.Clear();
            Frame = 0;
            InFrame = false;
            InFixed = false;
            BeforeWaitForFixedUpdate = false;
            FixedStep = 0;
            Exceptions.Clear();
            CoroutineRunner.Reset();
            Physics2D.Reset();
            Camera.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Layers.Reset();
        }
    }
}

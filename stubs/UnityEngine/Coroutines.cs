// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Coroutines and what they can wait on:
//   yield return null                    the next frame, after Update
//   yield return new WaitForSeconds(s)   the first frame (after Update) at least s seconds of
//                                        game (scaled) time later
//   yield return new WaitForFixedUpdate() the end of the next fixed step (of this one, when
//                                        yielded from FixedUpdate or a trigger message)
//   yield return anotherIEnumerator      runs it at once, as part of this coroutine, to its end
//   yield return aCoroutine              resumes as soon as that coroutine ends
//   yield return anAsyncOperation        the frame after the scene operation is done
// anything else waits one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A scene load or unload (SceneManager.LoadSceneAsync/UnloadSceneAsync). It is
    /// done at the end of the frame it was asked in.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;

        public bool isDone => m_Done;
    }

    /// <summary>A running coroutine (StartCoroutine's result).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, FixedUpdate, Routine, Async }

        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Wait m_Wait;
        internal int m_Frame;
        internal double m_Until;
        internal long m_Step;
        internal AsyncOperation m_Async;
        internal bool m_Done;
        internal List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            (owner.m_Coroutines ??= new List<Coroutine>()).Add(c);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            c.m_Owner.m_Coroutines?.Remove(c);
        }

        /// <summary>Runs the coroutine until it yields something to wait on, or ends.</summary>
        static void Advance(Coroutine c)
        {
            c.m_Wait = Coroutine.Wait.None;
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                c.m_Frame = Engine.Frame;
                switch (yielded)
                {
                    case null:
                        c.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        c.m_Wait = Coroutine.Wait.Seconds;
                        c.m_Until = Time.CurrentTime + w.m_Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.m_Wait = Coroutine.Wait.FixedUpdate;
                        c.m_Step = Engine.BeforeWaitForFixedUpdate ? Engine.FixedStep : Engine.FixedStep + 1;
                        return;
                    case Coroutine other:
                        if (other.m_Done || ReferenceEquals(other, c))
                        {
                            c.m_Wait = Coroutine.Wait.NextFrame;
                            return;
                        }
                        c.m_Wait = Coroutine.Wait.Routine;
                        (other.m_Waiters ??= new List<Coroutine>()).Add(c);
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    case AsyncOperation op:
                        c.m_Wait = Coroutine.Wait.Async;
                        c.m_Async = op;
                        return;
                    default:
                        c.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            if (c.m_Waiters == null) return;
            List<Coroutine> waiters = c.m_Waiters;
            c.m_Waiters = null;
            foreach (Coroutine w in waiters)
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Routine && OwnerRuns(w)) Advance(w);
        }

        static bool OwnerRuns(Coroutine c)
        {
            MonoBehaviour owner = c.m_Owner;
            GameObject go = owner.m_GameObject;
            return !owner.m_Destroyed && !owner.m_Dying && go != null && go.IsLive && go.activeInHierarchy;
        }

        /// <summary>After Update: coroutines waiting on null, WaitForSeconds or an AsyncOperation
        /// (those that yielded during this frame wait for the next one).</summary>
        internal static void ResumeFrame()
        {
            int frame = Engine.Frame;
            double now = Time.CurrentTime;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Frame >= frame) continue;
                bool due;
                switch (c.m_Wait)
                {
                    case Coroutine.Wait.NextFrame: due = true; break;
                    case Coroutine.Wait.Seconds: due = now >= c.m_Until - 1e-6; break;
                    case Coroutine.Wait.Async: due = c.m_Async == null || c.m_Async.isDone; break;
                    default: due = false; break;
                }
                if (!due) continue;
                if (!OwnerRuns(c)) { Stop(c); continue; }
                Advance(c);
            }
        }

        /// <summary>At the end of a fixed step: coroutines waiting on WaitForFixedUpdate.</summary>
        internal static void ResumeFixed()
        {
            long step = Engine.FixedStep;
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done || c.m_Wait != Coroutine.Wait.FixedUpdate || c.m_Step > step) continue;
                if (!OwnerRuns(c)) { Stop(c); continue; }
                Advance(c);
            }
        }

        internal static void Compact() => s_All.RemoveAll(c => c.m_Done);

        internal static void Reset()
        {
            foreach (Coroutine c in s_All) { c.m_Done = true; c.m_Stack.Clear(); }
            s_All.Clear();
        }
    }
}

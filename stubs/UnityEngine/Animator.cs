// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Animator plays nothing: SetTrigger only records the trigger. Animation events (such as the
// one that ends an effect by destroying it) are the host's to emulate; the record and the
// TriggerSet event below are the stand-in's own API for that.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] List<string> m_Triggers;

        /// <summary>Stand-in's own: raised on every SetTrigger, with the animator and the name.</summary>
        public static event Action<Animator, string> TriggerSet;

        public void SetTrigger(string name)
        {
            (m_Triggers ??= new List<string>()).Add(name);
            TriggerSet?.Invoke(this, name);
        }

        /// <summary>Stand-in's own: the triggers set on this animator so far, in order.</summary>
        public IReadOnlyList<string> triggers => m_Triggers ??= new List<string>();
    }
}

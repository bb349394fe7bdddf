// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Animator plays nothing. Animation events (such as the one that ends an effect by destroying
// it) are the host's to emulate; the TriggerSet event below is the stand-in's own API for that.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Stand-in's own: raised on every SetTrigger, with the animator and the name.</summary>
        public static event Action<Animator, string> TriggerSet;

        public void SetTrigger(string name)
        {
            TriggerSet?.Invoke(this, name);
        }
    }
}

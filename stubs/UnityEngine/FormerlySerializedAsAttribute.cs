// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Names the earlier serialized name of a renamed field (a marker only here).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

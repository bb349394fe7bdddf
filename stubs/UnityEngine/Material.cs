// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// A material is an empty asset here (no shader, nothing drawn).
namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>Stand-in's own: Unity makes materials from a shader; the host makes blank ones.</summary>
        public Material() { }
    }
}

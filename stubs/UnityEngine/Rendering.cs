// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// The game names the namespace UnityEngine.Rendering in a using directive and calls nothing in
// it; this marker only makes the namespace exist.
namespace UnityEngine.Rendering
{
    internal static class NamespaceMarker { }
}

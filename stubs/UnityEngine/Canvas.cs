// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Canvas: a screen-space canvas covering the whole screen; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        /// <summary>The screen's rectangle in pixels (0, 0, Screen.width, Screen.height).</summary>
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);
    }
}

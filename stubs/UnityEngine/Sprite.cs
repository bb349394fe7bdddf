// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// A sprite is a blank asset; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>Stand-in's own: Unity makes sprites by import or Create; the host makes blank ones.</summary>
        public Sprite() { }

        /// <summary>A sprite over <paramref name="rect"/> of the texture (nothing is kept: nothing
        /// is drawn).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }
}

// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// A sprite is an asset that names a rectangle of a texture; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;

        /// <summary>Stand-in's own: Unity makes sprites by import or Create; the host makes blank ones.</summary>
        public Sprite() { }

        /// <summary>A sprite over <paramref name="rect"/> of the texture, with its pivot relative to
        /// the rect (the pivot is not kept: nothing is drawn).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect };
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
    }
}

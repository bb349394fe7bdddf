// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Renderers hold their data and draw nothing. Renderer is a Component with its own enabled flag,
// as in Unity (it is not a Behaviour).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>The renderer's material. Plain data here: Unity's per-renderer copy on first
        /// read is not made.</summary>
        public Material material { get => m_Material; set => m_Material = value; }

        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class SpriteMask : Renderer
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }
}

// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Textures keep their pixels in memory; Apply uploads nothing (reads already see SetPixel).
// Coordinates outside the texture repeat, as with Unity's default wrap mode.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }

        public virtual int width => 0;
        public virtual int height => 0;
    }

    public sealed class Texture2D : Texture
    {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;
        [SerializeField] Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentOutOfRangeException(width < 0 ? nameof(width) : nameof(height));
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public override int width => m_Width;
        public override int height => m_Height;

        int Index(int x, int y)
        {
            x %= m_Width; if (x < 0) x += m_Width;
            y %= m_Height; if (y < 0) y += m_Height;
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y) => m_Pixels.Length == 0 ? default : m_Pixels[Index(x, y)];

        public void SetPixel(int x, int y, Color color)
        {
            if (m_Pixels.Length == 0) return;
            m_Pixels[Index(x, y)] = color;
        }

        /// <summary>Would upload the pixels to the GPU; nothing to do here.</summary>
        public void Apply() { }
    }
}

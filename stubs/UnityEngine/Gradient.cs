// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Gradient keeps its colour and alpha keys (a new one is white and opaque from 0 to 1).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys =
            { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys =
            { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>The colour keys; reading gives a copy of the array, setting copies it.</summary>
        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set => m_ColorKeys = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
        }

        /// <summary>The alpha keys; reading gives a copy of the array, setting copies it.</summary>
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
        }

        internal static Gradient Copy(Gradient source)
        {
            var copy = new Gradient();
            if (source != null)
            {
                copy.m_ColorKeys = (GradientColorKey[])source.m_ColorKeys.Clone();
                copy.m_AlphaKeys = (GradientAlphaKey[])source.m_AlphaKeys.Clone();
            }
            return copy;
        }
    }
}

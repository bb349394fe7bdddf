// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Mathf as Unity defines it: Sign(0) is 1, RoundToInt rounds halves to even (Math.Round),
// Lerp clamps t, Approximately compares with a relative tolerance.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        /// <summary>1 for zero and positive values, -1 for negative ones.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        /// <summary>Halves go to the even integer, e.g. 2.5 gives 2 (as Unity).</summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp01(float value)
        {
            if (value < 0f) return 0f;
            if (value > 1f) return 1f;
            return value;
        }

        /// <summary>a + (b - a) * t with t clamped to [0, 1].</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>True when a and b differ by less than a millionth of the larger magnitude
        /// (or by less than eight float epsilons near zero).</summary>
        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
    }
}

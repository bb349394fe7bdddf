// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Random as Unity defines it (float Range inclusive of both ends, int Range excluding max),
// drawing from the stand-in's seeded generator Host.Rng so that a run can be repeated.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>A float in [0, 1], both ends included.</summary>
        static float Value01() => Host.Rng.Next(0, int.MaxValue) / (float)(int.MaxValue - 1);

        /// <summary>A float in [minInclusive, maxInclusive].</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = Value01();
            float v = minInclusive + (maxInclusive - minInclusive) * t;
            // Rounding of the product must not step outside the range.
            float lo = Math.Min(minInclusive, maxInclusive), hi = Math.Max(minInclusive, maxInclusive);
            return v < lo ? lo : v > hi ? hi : v;
        }

        /// <summary>An int in [minInclusive, maxExclusive); minInclusive when the two are equal.
        /// With max below min the result lies in (max, min].</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(Host.Rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(Host.Rng.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        /// <summary>A point drawn uniformly inside the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = Host.Rng.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(Host.Rng.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}

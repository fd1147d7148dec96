// Stand-in for Unity's Random, written for this project from Unity's documented behaviour (seedable, deterministic).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        /// <summary>Restarts the sequence from seed; the same seed gives the same numbers.</summary>
        public static void InitState(int seed) { generator = new System.Random(seed); }

        /// <summary>A random float in 0..1, both ends included.</summary>
        public static float value { get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        /// <summary>A random float in min..max, both ends included; the two are swapped if min is above max.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            if (minInclusive > maxInclusive) { float t = minInclusive; minInclusive = maxInclusive; maxInclusive = t; }
            float v = minInclusive + (maxInclusive - minInclusive) * value;
            return Math.Clamp(v, minInclusive, maxInclusive);
        }

        /// <summary>A random int from min up to but not including max; min when the two are equal.
        /// When min is above max the result is in (max, min].</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(generator.NextDouble() * ((long)minInclusive - maxExclusive)));
        }

        /// <summary>A random point inside or on the circle of radius 1.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}

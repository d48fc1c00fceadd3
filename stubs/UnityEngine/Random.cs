// Stand-in for UnityEngine's Random (the engine is not here): a xorshift128 generator with a fixed start seed, so every
// run of the game draws the same numbers.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random() { InitState(12345); }

        static void InitState(int seedValue)
        {
            // Spread the seed over the four words like Unity does (a Mersenne-Twister style initialiser).
            s0 = (uint)seedValue;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float in [0, 1], both ends included.</summary>
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

        /// <summary>A float in [min, max] (both included).</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int in [min, max) ; min when they are equal; (max, min] when max is below min.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return min + (int)(NextUInt() % (uint)((long)max - min));
            return min - (int)(NextUInt() % (uint)((long)min - max));
        }
    }
}

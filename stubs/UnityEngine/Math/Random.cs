// Stand-in for Unity's Random: seedable pseudo-random numbers (seeded from the clock until InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static float value { get { return (float)generator.NextDouble(); } }

        // Both ends inclusive, as Unity's float Range.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(generator.Next(0, 16777217) / 16777216.0);
        }

        // Maximum exclusive, as Unity's int Range; equal bounds give min.
        public static int Range(int min, int max)
        {
            if (max > min)
            {
                return generator.Next(min, max);
            }
            if (max < min)
            {
                return generator.Next(max + 1, min + 1);
            }
            return min;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.SqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}

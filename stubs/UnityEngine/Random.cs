// Stand-in for the Unity engine's Random (UnityEngine): real random numbers, only the members the game's scripts use.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        private static double Next()
        {
            lock (rng)
                return rng.NextDouble();
        }

        // 0..1, both included.
        public static float value { get { return (float)Next(); } }

        // min included, max excluded; when max == min it gives min, and reversed bounds give (max, min].
        public static int Range(int min, int max)
        {
            if (max == min)
                return min;
            if (max < min)
                lock (rng)
                    return rng.Next(max + 1, min + 1);
            lock (rng)
                return rng.Next(min, max);
        }

        // Both bounds included, in either order.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // Uniform over the unit disc.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double r = Math.Sqrt(Next());
                double angle = 2.0 * Math.PI * Next();
                return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
            }
        }

        // Uniform over the unit sphere's surface.
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = 2.0 * Next() - 1.0;
                double angle = 2.0 * Math.PI * Next();
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)), (float)z);
            }
        }
    }
}

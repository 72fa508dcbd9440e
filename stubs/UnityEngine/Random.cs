// Stand-in for UnityEngine.Random (Unity 5 engine, not available here): the members this game calls, drawn from one
// seeded generator so that runs are repeatable (the host reseeds it when it resets the scene).
using System;

namespace UnityEngine
{
    public class Random
    {
        static System.Random rng = new System.Random(0);

        // Between min and max, both included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // From min included to max excluded; min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        // 0..1, both included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = rng.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Cbrt(value);

        public static Vector3 onUnitSphere
        {
            get
            {
                double z = rng.NextDouble() * 2.0 - 1.0;
                double angle = rng.NextDouble() * 2.0 * Math.PI;
                double r = Math.Sqrt(1.0 - z * z);
                return new Vector3((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r), (float)z);
            }
        }

        // Engine contract: Host.Reset reseeds.
        internal static void Seed(int seed)
        {
            rng = new System.Random(seed);
        }
    }
}

// Stand-in for UnityEngine.Vector2 (Unity 5 engine, not available here): the members this game calls, computed for real.
using System;

namespace UnityEngine
{
    /// <summary>
    /// There is no ToString override, so printing one gives the type name, unlike Unity, which
    /// writes the two components.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public float sqrMagnitude => x * x + y * y;

        // Degrees between the two directions, 0..180.
        public static float Angle(Vector2 from, Vector2 to)
        {
            double m = Math.Sqrt(from.sqrMagnitude * (double)to.sqrMagnitude);
            if (m < 1e-10)
            {
                return 0f;
            }
            double d = Math.Max(-1.0, Math.Min(1.0, (from.x * to.x + from.y * to.y) / m));
            return (float)(Math.Acos(d) * 180.0 / Math.PI);
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }
}

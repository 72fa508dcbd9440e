// Stand-in for UnityEngine.Quaternion (Unity 5 engine, not available here): the members this game calls, computed for real.
// Unity's conventions: left-handed axes (Euler(0, 90, 0) turns forward to right), Euler angles in degrees applied
// Z first, then X, then Y.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        /// <summary>
        /// Internal here, as is the constructor, so game code can neither read the components nor
        /// build a quaternion from them; in Unity both are public.
        /// </summary>
        internal float x;
        internal float y;
        internal float z;
        internal float w;

        internal Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion Euler(float x, float y, float z)
        {
            return Multiply(AngleAxis(y, 1), Multiply(AngleAxis(x, 0), AngleAxis(z, 2)));
        }

        // Component-wise blend along the shorter way, normalized; t clamped to 0..1.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float s = Dot(a, b) < 0f ? -1f : 1f;
            Quaternion q = new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t,
                a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t);
            float m = (float)Math.Sqrt(Dot(q, q));
            return m < 1e-10f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public void SetLookRotation(Vector3 view)
        {
            this = LookRotation(view);
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 0.999999f;
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        // Engine contract: q applied to v (q * v in Unity).
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        // Engine contract: a * b (b applied first, then a).
        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            return n < 1e-20f ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        // Engine contract: the rotation that turns Vector3.forward to forward, keeping Vector3.up as up as far as
        // possible. A zero vector gives identity; a vertical one keeps Vector3.right as right.
        internal static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(Vector3.up, f);
            r = r.sqrMagnitude < 1e-10f ? Vector3.right : r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            // Rotation matrix with columns r, u, f.
            float m00 = r.x, m01 = u.x, m02 = f.x;
            float m10 = r.y, m11 = u.y, m12 = f.y;
            float m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4f);
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(s / 4f, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, s / 4f, (m12 + m21) / s, (m02 - m20) / s);
            }
            float s2 = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, s2 / 4f, (m10 - m01) / s2);
        }

        // Engine contract: Euler angles in degrees, each 0..360, such that Euler(angles) == this.
        internal Vector3 ToEulerAngles()
        {
            double qx = x, qy = y, qz = z, qw = w;
            // Rotation matrix entries (row, column) of Euler(ax, ay, az) = Ry * Rx * Rz, in forms that stay exact
            // (all scaled alike) when the quaternion is not quite unit length.
            double m02 = 2.0 * (qx * qz + qw * qy), m22 = qw * qw - qx * qx - qy * qy + qz * qz;
            double m10 = 2.0 * (qx * qy + qw * qz), m11 = qw * qw - qx * qx + qy * qy - qz * qz;
            double m12 = 2.0 * (qy * qz - qw * qx);
            double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
            double ax = Math.Atan2(-m12, cosX), ay = Math.Atan2(m02, m22), az = Math.Atan2(m10, m11);
            if (cosX < 1e-6)
            {
                // Looking straight up or down: Y and Z turn about the same axis, put it all in Y.
                ay = Math.Atan2(-2.0 * (qx * qz - qw * qy), qw * qw + qx * qx - qy * qy - qz * qz);
                az = 0.0;
            }
            return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
        }

        static float Degrees360(double radians)
        {
            float d = (float)(radians * 180.0 / Math.PI) % 360f;
            if (d < 0f)
            {
                d += 360f;
            }
            return d >= 360f || d == 0f ? 0f : d;
        }

        static Quaternion AngleAxis(float degrees, int axis)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f, (float)Math.Cos(half));
        }

        static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    }
}

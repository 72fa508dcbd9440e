// Stand-in for UnityEngine.Bounds (Unity 5 engine, not available here): an axis-aligned box, computed for real.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        /// <summary>
        /// The constructor and the IntersectRay overload with distance are internal here, unlike
        /// Unity, where both are public.
        /// </summary>
        Vector3 extents;

        // Engine contract: colliders and text meshes make their bounds with this.
        internal Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 center { get; set; }

        public Vector3 size
        {
            get => extents * 2f;
            set => extents = value * 0.5f;
        }

        public Vector3 min
        {
            get => center - extents;
            set => SetMinMax(value, max);
        }

        public Vector3 max
        {
            get => center + extents;
            set => SetMinMax(min, value);
        }

        public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

        // Engine contract: whether the ray (from its origin onwards) meets the box, and how far along it first
        // does (0 when the origin is inside).
        internal bool IntersectRay(Ray ray, out float distance)
        {
            double near = 0.0, far = double.PositiveInfinity;
            Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
            bool hit = Slab(o.x, d.x, lo.x, hi.x, ref near, ref far) && Slab(o.y, d.y, lo.y, hi.y, ref near, ref far)
                && Slab(o.z, d.z, lo.z, hi.z, ref near, ref far);
            distance = hit ? (float)near : 0f;
            return hit;
        }

        // Narrows [near, far] to the part of the ray between the two planes of one axis; false once it is empty.
        static bool Slab(float o, float d, float lo, float hi, ref double near, ref double far)
        {
            if (d == 0f)
            {
                return o >= lo && o <= hi;
            }
            double t1 = (lo - o) / (double)d, t2 = (hi - o) / (double)d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        void SetMinMax(Vector3 lo, Vector3 hi)
        {
            extents = (hi - lo) * 0.5f;
            center = lo + extents;
        }
    }
}

// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and Collision (Unity 5 engine, not available
// here): shapes in world space from the transform's position and lossy scale, rotation ignored (a box stays
// axis-aligned; a sphere's radius grows with the largest scale). A plain Collider is a unit box. isTrigger is
// set by the host (as in a scene); triggers get OnTrigger*, other pairs OnCollision* (see Physics).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                on = value;
                Engine.changes++;
            }
        }

        public bool isTrigger { get; set; }

        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Abs(transform.lossyScale));
        }

        // The Rigidbody on this object or the nearest parent, if any.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parentT)
                {
                    if (t.go.GetComponent(typeof(Rigidbody)) is Rigidbody rb)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal bool Active => enabled && !destroyed && go.Live;

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            return new Bounds(transform.position + Vector3.Scale(center, scale), Abs(Vector3.Scale(size, scale)));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter => transform.position;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = Abs(transform.lossyScale);
                return radius * Math.Max(s.x, Math.Max(s.y, s.z));
            }
        }

        internal override Bounds WorldBounds()
        {
            return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
        }
    }

    public class Collision
    {
        internal Collision(GameObject other)
        {
            gameObject = other;
        }

        // The object hit.
        public GameObject gameObject { get; }
    }
}

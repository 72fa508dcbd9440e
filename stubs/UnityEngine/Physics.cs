// Stand-in for UnityEngine.Physics, RaycastHit and LayerMask (Unity 5 engine, not available here): queries
// against the enabled colliders on active objects whose layer is in the mask (bit 1 << gameObject.layer), on
// the shapes that Collider describes; a ray does not hit a collider it starts inside. Each fixed step
// (Simulate) moves the rigidbodies and sends trigger / collision messages for overlapping pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider col;

        public Collider collider => col;
        public float distance { get; set; }
        public Vector3 normal { get; set; }
        public Vector3 point { get; set; }
    }

    // Layer names get indices as first asked for: Unity's built-in ones, then 8, 9, ... up to 31.
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5
        };
        static int nextLayer = 8;

        public int value { get; set; }

        /// <summary>
        /// Unity gives -1 for any name not defined in the project's layer settings, but this stub
        /// gives an unknown name the next free index from 8 up, so a misspelt name still gets a
        /// layer; it gives -1 only once 8 to 31 are all taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.TryGetValue(layerName, out int layer))
            {
                if (nextLayer > 31)
                {
                    return -1;
                }
                layers[layerName] = layer = nextLayer++;
            }
            return layer;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }
    }

    public class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
        static List<Collider> live;
        static int liveAt = -1;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            return Raycast(ray, out _, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Raycast(ray, out _, maxDistance, layerMask);
        }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Shape s in Shapes(layerMask))
            {
                if (Cast(s, ray, 0f, out RaycastHit hit) && hit.distance > 0f && hit.distance <= maxDistance
                    && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            Vector3 line = end - start;
            return Raycast(start, line, line.magnitude, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, ~0);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (Shape s in Shapes(layerMask))
            {
                if (Touches(s, position, radius))
                {
                    found.Add(s.collider);
                }
            }
            return found.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Shape s in Shapes(layerMask))
            {
                if (Touches(s, position, radius))
                {
                    return true;
                }
            }
            return false;
        }

        // Every collider the sphere meets moving from origin along direction (those it starts in at distance 0).
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Shape s in Shapes(layerMask))
            {
                if (Cast(s, ray, radius, out RaycastHit hit) && hit.distance <= maxDistance)
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }

        // The enabled colliders on live objects, found again only after Engine.changes moved (do not change it).
        internal static List<Collider> Colliders()
        {
            if (liveAt != Engine.changes)
            {
                liveAt = Engine.changes;
                live = new List<Collider>();
                foreach (GameObject go in Engine.objects)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Collider col && col.enabled && !col.destroyed && go.Live)
                        {
                            live.Add(col);
                        }
                    }
                }
            }
            return live;
        }

        // The ray against the shape grown by `grow` (a sphere cast); distance 0 when it starts inside.
        static bool Cast(Shape s, Ray ray, float grow, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = ray.origin, d = ray.direction, normal;
            float distance;
            if (s.sphere)
            {
                Vector3 oc = o - s.center;
                float r = s.radius + grow, b = Vector3.Dot(oc, d), k = oc.sqrMagnitude - r * r;
                if (k <= 0f)
                {
                    distance = 0f;
                    normal = -d;
                }
                else
                {
                    float disc = b * b - k;
                    if (b > 0f || disc < 0f)
                    {
                        return false;
                    }
                    distance = -b - (float)Math.Sqrt(disc);
                    normal = (oc + d * distance).normalized;
                }
            }
            else
            {
                var box = new Bounds(s.center, s.hi - s.lo + Vector3.one * (2f * grow));
                if (!box.IntersectRay(ray, out distance))
                {
                    return false;
                }
                normal = distance == 0f ? -d : FaceNormal(box, o + d * distance);
            }
            // When the cast starts inside the shape (distance 0), the point here is the origin
            // plus direction times grow. Unity's SphereCastAll instead reports the zero vector as
            // the point for a collider the sphere overlaps at the start of the sweep.
            hit = new RaycastHit { col = s.collider, distance = distance, normal = normal, point = o + d * distance - normal * grow };
            return true;
        }

        // The outward normal of the box face nearest to p.
        internal static Vector3 FaceNormal(Bounds box, Vector3 p)
        {
            Vector3 lo = box.min, hi = box.max;
            float[] gaps = { p.x - lo.x, hi.x - p.x, p.y - lo.y, hi.y - p.y, p.z - lo.z, hi.z - p.z };
            Vector3[] normals = { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward };
            int best = 0;
            for (int i = 1; i < 6; i++)
            {
                if (Math.Abs(gaps[i]) < Math.Abs(gaps[best]))
                {
                    best = i;
                }
            }
            return normals[best];
        }

        static bool Touches(Shape s, Vector3 center, float radius)
        {
            if (s.sphere)
            {
                float r = s.radius + radius;
                return (s.center - center).sqrMagnitude <= r * r;
            }
            var nearest = new Vector3(Mathf.Clamp(center.x, s.lo.x, s.hi.x), Mathf.Clamp(center.y, s.lo.y, s.hi.y),
                Mathf.Clamp(center.z, s.lo.z, s.hi.z));
            return (nearest - center).sqrMagnitude <= radius * radius;
        }

        static bool Touches(Shape a, Shape b)
        {
            if (a.sphere || b.sphere)
            {
                return a.sphere ? Touches(b, a.center, a.radius) : Touches(a, b.center, b.radius);
            }
            return a.lo.x <= b.hi.x && b.lo.x <= a.hi.x && a.lo.y <= b.hi.y && b.lo.y <= a.hi.y && a.lo.z <= b.hi.z && b.lo.z <= a.hi.z;
        }

        static IEnumerable<Shape> Shapes(int layerMask, bool withBodies = false)
        {
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.go.layer)) != 0)
                {
                    yield return new Shape(c, withBodies);
                }
            }
        }

        // A fixed step: bodies move, then pairs that overlap (one side with a Rigidbody) get OnTriggerEnter/Stay/Exit
        // (either is a trigger) or OnCollisionEnter/Stay/Exit (a body that is not kinematic). A pair that ends
        // because a collider was disabled or destroyed gets no Exit, as in Unity.
        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.Live && go.GetComponent(typeof(Rigidbody)) is Rigidbody rb && !rb.isKinematic)
                {
                    rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
                    rb.transform.position += rb.velocity * dt;
                }
            }
            var all = new List<Shape>(Shapes(~0, true));
            all.Sort((a, b) => a.lo.x.CompareTo(b.lo.x));
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count && all[j].lo.x <= all[i].hi.x; j++)
                {
                    Collider a = all[i].collider, b = all[j].collider;
                    Rigidbody x = all[i].body, y = all[j].body;
                    if (x is null && y is null || ReferenceEquals(x, y) || !Touches(all[i], all[j]))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger || x is not null && !x.isKinematic || y is not null && !y.isKinematic)
                    {
                        now[a.id < b.id ? (a, b) : (b, a)] = trigger;
                    }
                }
            }
            Dictionary<(Collider, Collider), bool> before = contacts;
            contacts = now;
            foreach (var pair in now)
            {
                Contact(pair.Key, pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (var pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Contact(pair.Key, pair.Value, "Exit");
                }
            }
        }

        static void Contact((Collider a, Collider b) pair, bool trigger, string phase)
        {
            if (pair.a.Active && pair.b.Active)
            {
                Notify(pair.a, pair.b, trigger, phase);
                Notify(pair.b, pair.a, trigger, phase);
            }
        }

        // To the collider's object and to its body's object when that is another one.
        static void Notify(Collider self, Collider other, bool trigger, string phase)
        {
            var targets = new List<GameObject> { self.go };
            Rigidbody rb = self.attachedRigidbody;
            if (rb is not null && rb.go != self.go)
            {
                targets.Add(rb.go);
            }
            object arg = trigger ? other : new Collision(other.go);
            Engine.Send(targets, (trigger ? "OnTrigger" : "OnCollision") + phase, true, arg, false);
        }

        internal static void Reset()
        {
            contacts.Clear();
        }

        // A collider's shape in world space (box corners, or sphere centre and radius) and (for the step) its body, worked out
        // once per query or step.
        readonly struct Shape
        {
            internal readonly Collider collider;
            internal readonly Rigidbody body;
            internal readonly bool sphere;
            internal readonly Vector3 center, lo, hi;
            internal readonly float radius;

            internal Shape(Collider c, bool withBody)
            {
                Bounds b = c.bounds;
                collider = c;
                body = withBody ? c.attachedRigidbody : null;
                sphere = c is SphereCollider;
                center = b.center;
                lo = b.min;
                hi = b.max;
                radius = sphere ? (hi.x - lo.x) / 2f : 0f;
            }
        }
    }
}

// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity 5 engine, not available here): each fixed step a body
// that is not kinematic moves its object by velocity (after drag: velocity *= 1 - drag * dt); no gravity and no
// pushing apart (the game's bodies move on the ground plane). SweepTest moves the body's boxes along a direction.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Acceleration = 5,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float drag { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
        }

        // The nearest collider (not this body's own) that this body's colliders, moved as boxes along direction,
        // would meet within maxDistance (one already touched counts at distance 0).
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            List<Collider> all = Physics.Colliders();
            foreach (Collider own in all)
            {
                if (own.attachedRigidbody != this)
                {
                    continue;
                }
                Bounds box = own.bounds;
                var ray = new Ray(box.center, direction);
                foreach (Collider other in all)
                {
                    Bounds grown = other.bounds;
                    grown.size += box.size;
                    if (other.attachedRigidbody != this && grown.IntersectRay(ray, out float d) && d <= maxDistance
                        && (!found || d < hitInfo.distance))
                    {
                        found = true;
                        hitInfo = new RaycastHit { col = other, distance = d, point = ray.origin + ray.direction * d,
                            normal = d == 0f ? -ray.direction : Physics.FaceNormal(grown, ray.origin + ray.direction * d) };
                    }
                }
            }
            return found;
        }
    }
}

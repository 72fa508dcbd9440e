// Stand-in for UnityEngine.Ray (Unity 5 engine, not available here): an origin and a normalized direction.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        // Public in Unity; the game itself never reads it, the stand-in engine does.
        internal Vector3 direction { get; }
    }
}

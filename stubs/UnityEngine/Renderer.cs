// Stand-in for UnityEngine.Renderer (Unity 5 engine, not available here): nothing is drawn; a renderer keeps
// enabled and its material, and is visible when enabled on an active object whose position lies in the main
// camera's view rectangle (depth ignored; any position when there is no main camera).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;

        public bool enabled { get; set; } = true;

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return false;
                }
                Camera cam = Camera.main;
                if (cam == null)
                {
                    return true;
                }
                // Into the camera's axes: x, y across the view, z along it.
                Quaternion toCamera = Quaternion.Inverse(cam.transform.rotation);
                Vector3 p = Quaternion.Rotate(toCamera, transform.position);
                Vector3 a = Quaternion.Rotate(toCamera, cam.ScreenToWorldPoint(Vector3.zero));
                Vector3 b = Quaternion.Rotate(toCamera, cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f)));
                return p.x >= Math.Min(a.x, b.x) && p.x <= Math.Max(a.x, b.x) && p.y >= Math.Min(a.y, b.y) && p.y <= Math.Max(a.y, b.y);
            }
        }

        // As in the engine, reading material gives this renderer its own instance (a copy of the material it
        // shares, e.g. with the prefab it was instantiated from), so changing it changes no other renderer.
        public Material material
        {
            get
            {
                if (shared is null || shared.owner != this)
                {
                    shared = new Material { owner = this, color = shared is null ? Color.white : shared.color, shader = shared?.shader };
                }
                return shared;
            }
            set
            {
                shared = value;
            }
        }
    }
}

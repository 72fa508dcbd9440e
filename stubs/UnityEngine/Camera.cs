// Stand-in for UnityEngine.Camera (Unity 5 engine, not available here): an orthographic camera that looks along
// its transform's forward; the screen (Screen.width x Screen.height pixels) spans 2 * orthographicSize world
// units in height, centred on the camera. Nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag == "MainCamera" && go.Live && go.GetComponent(typeof(Camera)) is Camera c && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // A ray from the screen point along the camera's forward, from the near clip plane: the level's camera sits at
        // height 0 and sees the sprites and colliders that stand above it, so its near plane lies 1000 units behind it.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, -1000f)), transform.forward);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            var local = new Vector3((position.x - Screen.width / 2f) * unitsPerPixel,
                (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
            return transform.position + Quaternion.Rotate(transform.rotation, local);
        }
    }
}

// Stand-in for UnityEngine.LineRenderer (Unity 5 engine, not available here): nothing is drawn; the line keeps
// its points and widths.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];
        internal float startWidth = 1f;
        internal float endWidth = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length)
            {
                System.Array.Resize(ref positions, index + 1);
            }
            positions[index] = position;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }
}

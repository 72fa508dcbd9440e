// Stand-in for UnityEngine.Material (Unity 5 engine, not available here): nothing is drawn; a material keeps its
// colour and shader.
namespace UnityEngine
{
    public class Material : Object
    {
        // The renderer this material is an instance of (see Renderer.material).
        internal Renderer owner;

        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
    }
}

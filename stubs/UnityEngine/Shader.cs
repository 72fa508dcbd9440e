// Stand-in for UnityEngine.Shader (Unity 5 engine, not available here): nothing is drawn; a shader is only a
// reference that a material holds.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}

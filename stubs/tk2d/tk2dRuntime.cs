// Stand-in for the namespace tk2dRuntime (2D Toolkit, not available here): the game imports it (Turrets/AcidSpray.cs)
// but uses none of its types; a namespace exists for the compiler only while it holds a type, hence this one.
namespace tk2dRuntime
{
    internal static class NamespaceHolder
    {
    }
}

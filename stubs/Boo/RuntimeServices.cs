// Stand-in for Boo.Lang.Runtime.RuntimeServices (Boo runtime, used by UnityScript code; not available here):
// the string concatenations the converted scripts call. A null operand adds nothing; an object adds its ToString().
namespace Boo.Lang.Runtime
{
    public class RuntimeServices
    {
        public static string op_Addition(string lhs, object rhs)
        {
            return lhs + rhs;
        }

        public static string op_Addition(object lhs, string rhs)
        {
            return lhs + rhs;
        }

        public static string op_Addition(string lhs, string rhs)
        {
            return lhs + rhs;
        }
    }
}

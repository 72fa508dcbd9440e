// Stand-in for UnityScript.Lang.UnityBuiltins (UnityScript runtime, not available here): parseInt / parseFloat
// read the number at the start of the text (leading white space allowed, the rest ignored, as JavaScript does:
// "12.5" -> 12), in the invariant culture whatever the machine's locale; 0 when there is none.
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityScript.Lang
{
    public class UnityBuiltins
    {
        static readonly Regex LeadingInt = new Regex(@"^\s*[+-]?\d+");
        static readonly Regex LeadingFloat = new Regex(@"^\s*[+-]?(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");

        public static int parseInt(string value)
        {
            int result;
            return int.TryParse(LeadingInt.Match(value ?? "").Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static float parseFloat(string value)
        {
            float result;
            return float.TryParse(LeadingFloat.Match(value ?? "").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
        }

        public static float parseFloat(int value)
        {
            return value;
        }
    }
}

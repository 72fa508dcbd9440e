// Stand-in for UnityScript.Lang.UnityRuntimeServices (UnityScript runtime, not available here): the empty
// enumerator that a converted coroutine returns when it has nothing to yield.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class UnityRuntimeServices
    {
        public static readonly IEnumerator EmptyEnumerator = Array.Empty<object>().GetEnumerator();
    }
}

// Stand-in for UnityEngine.YieldInstruction, Coroutine, WaitForSeconds, WaitForFixedUpdate and AsyncOperation
// (Unity 5 engine, not available here): what a coroutine may yield; the engine (Engine.Advance) runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs on top until it ends) and what the top
    // one waits for.
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double wakeTime;
        internal int frame, fixedStep;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Loads finish at once here, so an operation is always done.
    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation()
        {
        }
    }
}

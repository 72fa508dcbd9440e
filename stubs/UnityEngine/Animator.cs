// Stand-in for UnityEngine.Animator (Unity 5 engine, not available here): nothing is animated; the animator keeps
// the state it was last told to play.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        internal string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }
}

// Stand-in for UnityEngine.HideInInspector, ExecuteInEditMode and SendMessageOptions (Unity 5 engine, not
// available here): editor hints that change nothing here, and the option that lets a message go unanswered.
using System;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver = 1
    }
}

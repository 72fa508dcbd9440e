// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity 5 engine, not available here).
// A component lives on one GameObject. The engine sends a MonoBehaviour its messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, triggers, collisions) by reflection, see Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public Transform transform => go.transform;
        public GameObject gameObject => go;

        /// <summary>
        /// This is a plain string comparison, so a tag that was never defined just gives false
        /// here, while Unity reports an error for it.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return go.tag == tag;
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponentInChildren(Type t)
        {
            return go.GetComponentInChildren(t);
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)go.GetComponentInChildren(typeof(T));
        }

        public void SendMessage(string methodName)
        {
            go.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            go.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            go.SendMessage(methodName, options);
        }

        public void SendMessageUpwards(string methodName)
        {
            Engine.Send(go.Upwards(), methodName, false, null, true);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            Engine.Send(go.Upwards(), methodName, true, value, true);
        }

        /// <summary>
        /// The options argument is never read: a missing receiver is not logged whichever value is
        /// passed, while Unity logs it when a receiver is required.
        /// </summary>
        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            Engine.Send(go.Upwards(), methodName, false, null, false);
        }

        public void BroadcastMessage(string methodName)
        {
            Engine.Send(go.Downwards(), methodName, false, null, true);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            Engine.Send(go.Downwards(), methodName, true, parameter, true);
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on != value)
                {
                    on = value;
                    if (this is MonoBehaviour mb)
                    {
                        Engine.Refresh(mb);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Awake has run; OnEnable has run (and OnDisable not since); Start has run.
        internal bool awoken, isOn, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return ByName(methodName, false, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return ByName(methodName, true, value);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopRoutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        // Calls the method by name; when it returns an IEnumerator that runs as a coroutine known by the name.
        Coroutine ByName(string methodName, bool hasArg, object value)
        {
            object result = Engine.Call(this, methodName, hasArg, value);
            if (result == Engine.NoMethod)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            }
            return result as Coroutine;
        }
    }
}

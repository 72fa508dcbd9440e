// The stand-in engine's core (internal; Unity does this in native code): the objects in the scene, messages sent
// by name through reflection, the component lifecycle, coroutines, deferred destroys, Instantiate's copy and the
// frame that Host.Step runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly object NoMethod = new object();
        // Counts changes to which objects and components are live (see Physics.Colliders).
        internal static int changes;

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), (MethodInfo method, Type parameter)[]> methods =
            new Dictionary<(Type, string), (MethodInfo, Type)[]>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static double fixedLeft;
        static int fixedSteps;

        // Every object at once, without messages.
        internal static void Reset()
        {
            changes++;
            // the scene is left first, as LoadLevel leaves it: OnDisable/OnDestroy stop threads and reset statics
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentT is null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in objects.ToArray())
            {
                Drop(go);
            }
            foreach (GameObject go in assets.ToArray())
            {
                Drop(go);
            }
            routines.Clear();
            doomed.Clear();
            fixedLeft = 0;
            fixedSteps = 0;
        }

        static void Drop(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            objects.Remove(go);
            assets.Remove(go);
        }

        // One frame: time, fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Start, Update, coroutines,
        // LateUpdate, then the destroys that are due and the end of one-frame input.
        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            float frameDelta = Time.deltaTime;
            Each(null);
            fixedLeft += frameDelta;
            while (Time.fixedDeltaTime > 0f && fixedLeft >= Time.fixedDeltaTime - 1e-6)
            {
                fixedLeft -= Time.fixedDeltaTime;
                fixedSteps++;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(true);
            }
            Time.deltaTime = frameDelta;
            Each(null);
            Each("Update");
            Resume(false);
            Each("LateUpdate");
            var due = doomed.FindAll(d => d.due <= Time.now);
            doomed.RemoveAll(d => d.due <= Time.now);
            foreach (var d in due)
            {
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            InControl.InputManager.HostEndFrame();
        }

        // The message to every running MonoBehaviour that has started; null: Start to those that have not.
        static void Each(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.isOn && !mb.destroyed && mb.started == (message != null))
                    {
                        mb.started = true;
                        Call(mb, message ?? "Start");
                    }
                }
            }
        }

        // Awake when its object is first live, then OnEnable / OnDisable as it starts or stops running; an object
        // that is no longer live loses its coroutines.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.dying)
            {
                return;
            }
            if (mb.go.Live && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool run = mb.go.Live && mb.on && !mb.destroyed;
            if (run && !mb.isOn)
            {
                mb.isOn = true;
                Call(mb, "OnEnable");
            }
            else if (!run && mb.isOn)
            {
                mb.isOn = false;
                Call(mb, "OnDisable");
            }
            if (!mb.go.Live)
            {
                StopRoutines(mb, null);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Refresh(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshTree(child.go);
            }
        }

        // Moves a hierarchy between the scene and the assets (a scene object parented under a prefab leaves the scene).
        internal static void SetAsset(GameObject go, bool asset)
        {
            changes++;
            if (go.asset != asset)
            {
                (asset ? objects : assets).Remove(go);
                (asset ? assets : objects).Add(go);
                go.asset = asset;
            }
            foreach (Transform child in go.transform.children)
            {
                SetAsset(child.go, asset);
            }
        }

        // The methods of that name with at most one parameter, most derived class first, public or not.
        static (MethodInfo method, Type parameter)[] Methods(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var found))
            {
                var list = new List<(MethodInfo, Type)>();
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (m.Name == name && ps.Length <= 1 && !m.ContainsGenericParameters)
                        {
                            list.Add((m, ps.Length == 1 ? ps[0].ParameterType : null));
                        }
                    }
                }
                methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        // Calls a method by name: with an argument, the first overload whose parameter it fits (a number is converted
        // to the parameter's type), else one without parameters. An exception is logged; an IEnumerator returned
        // runs as a coroutine. Returns NoMethod when there is none, else the coroutine started (or null).
        internal static object Call(MonoBehaviour mb, string name, bool hasArg = false, object arg = null)
        {
            MethodInfo pick = null;
            object[] args = null;
            foreach (var (method, parameter) in Methods(mb.GetType(), name))
            {
                if (parameter == null)
                {
                    pick ??= method;
                }
                else if (hasArg && Fit(ref arg, parameter))
                {
                    pick = method;
                    args = new[] { arg };
                    break;
                }
            }
            if (pick == null)
            {
                return NoMethod;
            }
            try
            {
                if (pick.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                {
                    return StartRoutine(mb, routine, name);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return null;
        }

        static bool Fit(ref object arg, Type parameter)
        {
            if (arg == null)
            {
                return !parameter.IsValueType;
            }
            if (parameter.IsInstanceOfType(arg))
            {
                return true;
            }
            if (arg.GetType().IsPrimitive && parameter.IsPrimitive && !(arg is bool) && parameter != typeof(bool))
            {
                arg = Convert.ChangeType(arg, parameter);
                return true;
            }
            return false;
        }

        // SendMessage and its kin: every MonoBehaviour (enabled or not) of the live targets.
        internal static void Send(IEnumerable<GameObject> targets, string name, bool hasArg, object arg, bool require)
        {
            bool live = false, received = false;
            foreach (GameObject go in targets)
            {
                if (!go.Live)
                {
                    continue;
                }
                live = true;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed && Call(mb, name, hasArg, arg) != NoMethod)
                    {
                        received = true;
                    }
                }
            }
            if (require && live && !received)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, name = name };
            co.stack.Push(routine);
            routines.Add(co);
            owner.routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in owner.routines.ToArray())
            {
                if (name == null || co.name == name)
                {
                    Finish(co);
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co);
        }

        // Runs the coroutine to its next wait (or its end).
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = yielded;
                co.frame = Time.frameCount;
                co.fixedStep = fixedSteps;
                co.wakeTime = Time.now + (yielded is WaitForSeconds w ? w.seconds : 0f);
                return;
            }
        }

        // In a fixed step: those waiting for it. After Update: the others whose wait is over (not in the frame
        // they yielded in, even when the coroutine they wait on had already finished).
        static void Resume(bool fixedStep)
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                // Any yielded object other than WaitForFixedUpdate, WaitForSeconds or a Coroutine
                // waits like null, one frame until after Update; Unity instead holds
                // WaitForEndOfFrame until the end of the frame and an AsyncOperation until it is
                // done.
                bool ready = co.wait is WaitForFixedUpdate
                    ? fixedStep && co.fixedStep < fixedSteps
                    : !fixedStep && co.frame < Time.frameCount && (co.wait is Coroutine other ? other.done : co.wakeTime <= Time.now);
                if (ready)
                {
                    Advance(co);
                }
            }
            routines.RemoveAll(co => co.done);
        }

        internal static void Doom(Object obj, float t)
        {
            doomed.Add((obj, Time.now + t));
        }

        // OnDisable and OnDestroy, then the object (with its children) or component is gone.
        internal static void DestroyNow(Object obj)
        {
            if (obj.dying || obj.destroyed)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            obj.dying = true;
            changes++;
            if (obj is GameObject go)
            {
                Kill(go);
                go.transform.parentT?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                Unhook(c);
                c.go.components.Remove(c);
            }
            obj.destroyed = true;
            changes++;
        }

        static void Kill(GameObject go)
        {
            go.dying = true;
            foreach (Component c in go.components.ToArray())
            {
                Unhook(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Kill(child.go);
            }
            go.destroyed = true;
            objects.Remove(go);
            assets.Remove(go);
        }

        static void Unhook(Component c)
        {
            c.dying = true;
            if (c is MonoBehaviour mb)
            {
                if (mb.isOn)
                {
                    mb.isOn = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                StopRoutines(mb, null);
            }
            c.destroyed = true;
        }

        // Instantiate: a copy of the hierarchy (new components, their serialized fields copied, references into
        // the hierarchy pointed at the copies), placed at position/rotation, then woken if active.
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<Object, Object>();
            var copied = new List<Component>();
            GameObject root = CopyTree(source, null, map, copied);
            foreach (Component c in copied)
            {
                foreach (FieldInfo f in Serialized(c.GetType()))
                {
                    f.SetValue(map[c], CopyValue(f.GetValue(c), map, 0));
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)map[c]).on = b.on;
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.localPos = position;
            root.transform.localRot = rotation;
            SetAsset(root, false);
            RefreshTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copied)
        {
            var go = new GameObject(source.name, true) { activeSelf = source.activeSelf, tag = source.tag, layer = source.layer };
            Transform t = go.transform, from = source.transform;
            t.localPos = from.localPos;
            t.localRot = from.localRot;
            t.localScl = from.localScl;
            t.parentT = parent;
            parent?.children.Add(t);
            map[source] = go;
            map[from] = t;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.go = go;
                    go.components.Add(copy);
                    map[c] = copy;
                    copied.Add(c);
                }
            }
            foreach (Transform child in from.children)
            {
                CopyTree(child.go, t, map, copied);
            }
            return go;
        }

        // What Unity serializes: public fields, not static, readonly or [NonSerialized], of a type it can store.
        // The engine's own components (this assembly) keep their whole state.
        static FieldInfo[] Serialized(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] found))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
                        // Only public fields are taken from game scripts, so a private field
                        // marked [SerializeField] keeps the value the copy's constructor gave it,
                        // while Unity's Instantiate copies it.
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                            && (engine || f.IsPublic && !f.IsInitOnly && Storable(f.FieldType, false)))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields[type] = found = list.ToArray();
            }
            return found;
        }

        static bool Storable(Type t, bool element)
        {
            if (t.IsArray)
            {
                return !element && t.GetArrayRank() == 1 && Storable(t.GetElementType(), true);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return !element && Storable(t.GetGenericArguments()[0], true);
            }
            // Every value type passes here, so a struct without [Serializable] is copied, while
            // Unity skips such a field in the copy.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                    && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        // Engine objects are re-pointed into the copy; arrays, lists and [Serializable] classes are copied by value.
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy, while Unity fills a null field of a
                // [Serializable] plain class with a new instance.
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object copy) ? copy : obj;
                case Array array when array.Rank > 1:
                    return array.Clone();
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return newArray;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth));
                }
                return list;
            }
            if (t.IsValueType || depth > 7 || !Storable(t, false) || t == typeof(string))
            {
                return value;
            }
            // The copy is made from the value's runtime type, so a derived object stays derived,
            // while Unity copies only what the field's declared type holds.
            object made = t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Storable(f.FieldType, false))
                {
                    f.SetValue(made, CopyValue(f.GetValue(value), map, depth + 1));
                }
            }
            return made;
        }
    }
}

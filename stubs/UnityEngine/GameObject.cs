// Stand-in for UnityEngine.GameObject (Unity 5 engine, not available here): a named object in the scene with a
// Transform and components, a tag, a layer and an active flag. `new GameObject(name)` joins the scene, active.
// Prefab assets (Host.Prefab) are GameObjects outside the scene: they get no messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true, asset, keep;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new Transform { go = this };
            components.Add(transform);
            (asset ? Engine.assets : Engine.objects).Add(this);
            Engine.changes++;
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public bool activeInHierarchy => activeSelf && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        // In the scene, active and not being destroyed: gets messages, runs coroutines, collides.
        internal bool Live => !destroyed && !dying && !asset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Engine.changes++;
                Engine.RefreshTree(this);
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        // By class name; a component whose class derives from a class of that name counts too.
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                for (Type t = c.GetType(); t != null && !c.destroyed; t = t.BaseType)
                {
                    if (t.Name == type)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // This object first, then its children depth first; only active objects are searched.
        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            Component found = GetComponent(type);
            foreach (Transform child in transform.children)
            {
                found ??= child.go.GetComponentInChildren(type);
            }
            return found;
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            Engine.changes++;
            if (c is MonoBehaviour mb)
            {
                Engine.Refresh(mb);
            }
            return c;
        }

        public void SendMessage(string methodName)
        {
            Engine.Send(new[] { this }, methodName, false, null, true);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.Send(new[] { this }, methodName, true, value, true);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.Send(new[] { this }, methodName, true, value, false);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.Send(new[] { this }, methodName, false, null, false);
        }

        // A name, or a path "a/b/c" from an object named a; only active objects are found.
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.objects)
            {
                if (go.name == path[0] && go.Live)
                {
                    GameObject found = path.Length == 1 ? go : go.transform.Find(path[1])?.go;
                    if (found is not null && found.Live)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(go => go.tag == tag && go.Live);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.tag == tag && go.Live).ToArray();
        }

        // This object and its ancestors (SendMessageUpwards); this object and its descendants (BroadcastMessage).
        internal List<GameObject> Upwards()
        {
            var list = new List<GameObject>();
            for (Transform t = transform; t is not null; t = t.parentT)
            {
                list.Add(t.go);
            }
            return list;
        }

        internal List<GameObject> Downwards(List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(this);
            foreach (Transform child in transform.children)
            {
                child.go.Downwards(list);
            }
            return list;
        }
    }
}

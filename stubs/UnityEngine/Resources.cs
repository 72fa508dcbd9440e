// Stand-in for UnityEngine.Resources and TextAsset (Unity 5 engine, not available here). Load(path, type) gives,
// in turn: a prefab the host registered under that path (Host.RegisterPrefab); a TextAsset read from the file
// Resources/<path>.txt beside the program; else a blank placeholder of the asked type named after the path's last
// part (a GameObject asset, with the component when a component type is asked), as for art that is not here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset()
        {
        }

        public string text { get; internal set; } = "";
    }

    public class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (prefabs.TryGetValue(path, out GameObject prefab) && prefab)
            {
                if (type.IsInstanceOfType(prefab))
                {
                    return prefab;
                }
                Component c = typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
                if (c)
                {
                    return c;
                }
            }
            if (!loaded.TryGetValue((path, type), out Object asset) || !asset)
            {
                loaded[(path, type)] = asset = Make(path, type);
            }
            return asset;
        }

        static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true);
                return type.IsInstanceOfType(go) ? go : go.AddComponent(type);
            }
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}

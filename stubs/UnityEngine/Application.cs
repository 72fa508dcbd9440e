// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage (Unity 5 engine, not available here):
// a desktop player, in English unless the host says otherwise (Host.SetSystemLanguage). LoadLevel sets
// loadedLevelName, destroys every object not kept by DontDestroyOnLoad, then runs the scene builder the host
// registered for that name (Host.RegisterScene), if any. Levels are numbered in the order their names were
// first registered or loaded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        XboxOne = 27
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Spanish = 34
    }

    public class Application
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> levels = new List<string>();

        public static bool isEditor => false;
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; internal set; } = "";
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= levels.Count)
            {
                Debug.LogError("Level index " + index + " is out of range");
                return;
            }
            LoadLevel(levels[index]);
        }

        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            loadedLevel = Index(name);
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parentT is null && !go.keep)
                {
                    Engine.DestroyNow(go);
                }
            }
            Time.sinceLevelLoad = 0;
            if (scenes.TryGetValue(name, out Action build))
            {
                build();
            }
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            LoadLevel(levelName);
            return new AsyncOperation();
        }

        internal static int Index(string name)
        {
            if (!levels.Contains(name))
            {
                levels.Add(name);
            }
            return levels.IndexOf(name);
        }

        internal static void Reset()
        {
            scenes.Clear();
            levels.Clear();
            loadedLevel = 0;
            loadedLevelName = "";
            systemLanguage = SystemLanguage.English;
        }
    }
}

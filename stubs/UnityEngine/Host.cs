// UnityEngine.Host (the stand-in engine's handle for the example and the tests, not a Unity API): reset the
// scene, run frames, register prefabs and scene builders, press keys and mouse buttons, read the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        // Every line Debug wrote since the last Reset.
        public static IReadOnlyList<string> Log => Debug.lines;

        // A fresh start: every object gone at once (no messages, DontDestroyOnLoad ones too), no prefabs, scenes,
        // prefs, log or input; time 0, timeScale 1, fixedDeltaTime 0.02; Random seeded with seed.
        public static void Reset(int seed = 1)
        {
            Engine.Reset();
            Physics.Reset();
            Resources.prefabs.Clear();
            Resources.loaded.Clear();
            Application.Reset();
            PlayerPrefs.values.Clear();
            Debug.lines.Clear();
            Input.Reset();
            Time.Reset();
            Random.Seed(seed);
            InControl.InputManager.HostReset();
            tk2dSpriteAnimator.looping.Clear();
            Cloud.Analytics.UnityAnalytics.calls.Clear();
        }

        // One frame of dt seconds (unscaled).
        public static void Step(float dt = 1f / 60f)
        {
            Engine.Frame(dt);
        }

        // The player quits: OnApplicationQuit to every running MonoBehaviour.
        public static void Quit()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.isOn)
                    {
                        Engine.Call(mb, "OnApplicationQuit");
                    }
                }
            }
        }

        // Frames of dt until that many unscaled seconds have passed (a paused game still returns).
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (double t = 0; t < seconds - 1e-6; t += dt)
            {
                Engine.Frame(dt);
            }
        }

        // A prefab asset: not in the scene, so its components get no messages until it is instantiated.
        // Build its children with Prefab too and set their transform.parent.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, true);
        }

        // What Resources.Load(path, ...) returns.
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            Resources.prefabs[path] = prefab;
        }

        // Run by Application.LoadLevel(name) after the old scene is gone.
        public static void RegisterScene(string name, Action build)
        {
            Application.scenes[name] = build;
            Application.Index(name);
        }

        // Down in the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.Press(Input.Name(key));
        }

        // By Unity's key name: "space", "escape", "q", "1"...
        public static void PressKey(string name)
        {
            Input.Press(name);
        }

        // Held (and down in the next frame) until released with down = false.
        public static void HoldKey(KeyCode key, bool down)
        {
            Input.Hold(Input.Name(key), down);
        }

        // Input.mousePosition, in pixels from the bottom left.
        public static void SetMouse(Vector3 screenPos)
        {
            Input.mouse = screenPos;
        }

        public static void PressMouse(int button)
        {
            Input.Press("mouse " + button);
        }

        public static void HoldMouse(int button, bool down)
        {
            Input.Hold("mouse " + button, down);
        }

        // The mouse wheel turns by delta (up > 0) for the next frame.
        public static void ScrollMouse(float delta)
        {
            Input.wheel = delta;
        }
    }
}

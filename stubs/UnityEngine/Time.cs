// Stand-in for UnityEngine.Time (Unity 5 engine, not available here): advanced only by the host's frame step
// (Host.Step), so every run is repeatable. time, deltaTime and timeSinceLevelLoad are scaled by timeScale;
// realtimeSinceStartup is not.
using System;

namespace UnityEngine
{
    public class Time
    {
        internal static double now, real, sinceLevelLoad;
        static float scale = 1f;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)real;
        public static float timeSinceLevelLoad => (float)sinceLevelLoad;

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            real += dt;
            deltaTime = dt * scale;
            now += deltaTime;
            sinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            now = real = sinceLevelLoad = 0;
            deltaTime = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}

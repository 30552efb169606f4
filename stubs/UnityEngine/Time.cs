// Stand-in for UnityEngine.Time: frame times driven by EngineHost.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime;
        internal static bool s_inFixedStep;
        static float s_deltaTime;

        public static float timeScale { get; set; } = 1f;
        // Inside FixedUpdate, deltaTime is the fixed step (as in Unity).
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
        public static float time { get { return (float)s_time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            s_deltaTime = dt * timeScale;
            s_time += s_deltaTime;
            s_unscaledTime += dt;
        }
    }
}

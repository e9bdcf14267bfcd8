// Stand-in for UnityEngine's Time (Unity engine, not available here): game time as EngineHost steps it,
// frames of exactly 1/60 s. realtimeSinceStartup follows the same frames, so runs are deterministic.
// Inside FixedUpdate, time and deltaTime are the fixed step's, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        // Slack for comparing due times given in float seconds with the frames' exact times.
        internal const double Tolerance = 1e-6;

        internal static int frames;
        internal static double now;
        internal static double fixedNow;
        static bool s_inFixed;

        public static float time { get { return (float)(s_inFixed ? fixedNow : now); } }

        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : (float)FrameSeconds; } }

        public static float fixedDeltaTime { get { return 0.02f; } }

        internal static int frameCount { get { return frames; } }

        public static float realtimeSinceStartup { get { return (float)now; } }

        internal static void BeginFrame()
        {
            frames++;
            now = frames * FrameSeconds;
        }

        internal static void BeginFixed()
        {
            fixedNow += 0.02;
            s_inFixed = true;
        }

        internal static void EndFixed() { s_inFixed = false; }

        internal static void Reset()
        {
            frames = 0;
            now = 0;
            fixedNow = 0;
            s_inFixed = false;
        }
    }
}

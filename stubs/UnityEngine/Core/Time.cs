// Stand-in for the Unity engine: Time (advanced by Engine.Frame).
namespace UnityEngine
{
    public static class Time
    {
        private static double s_Time;
        private static double s_UnscaledTime;
        private static double s_Realtime;
        private static double s_LevelLoadTime;
        private static float s_DeltaTime;
        private static float s_UnscaledDeltaTime;
        private static float s_TimeScale = 1f;
        private static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        public static double timeAsDouble { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static double unscaledTimeAsDouble { get { return s_UnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Gives the raw deltaTime, while Unity's smoothDeltaTime is a smoothed average across
        /// frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
        public static double realtimeSinceStartupAsDouble { get { return s_Realtime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static int frameCount { get { return s_FrameCount; } }
        public static int renderedFrameCount { get { return s_FrameCount; } }
        public static float fixedTime { get { return (float)s_Time; } }
        public static float fixedUnscaledTime { get { return (float)s_UnscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float captureFramerate { get; set; }
        public static bool inFixedTimeStep { get { return false; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f) { Debug.LogError("Time.timeScale can't be negative"); return; }
                s_TimeScale = value;
            }
        }

        /// <summary>
        /// Unlike Unity, dt is not capped by maximumDeltaTime, and realtimeSinceStartup advances by
        /// dt rather than by the wall clock.
        /// </summary>
        internal static void Advance(float dt)
        {
            if (dt < 0f) dt = 0f;
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_Realtime += dt;
            float scaled = dt * s_TimeScale;
            s_DeltaTime = scaled;
            s_Time += scaled;
        }

        internal static void MarkLevelLoad() { s_LevelLoadTime = s_Time; }

        internal static void ResetTime()
        {
            s_Time = 0; s_UnscaledTime = 0; s_Realtime = 0; s_LevelLoadTime = 0;
            s_DeltaTime = 0f; s_UnscaledDeltaTime = 0f; s_TimeScale = 1f; s_FrameCount = 0;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
        }
    }
}

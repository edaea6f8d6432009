// Stand-in for the game engine's Time (the engine is not on this machine): the clock that the
// host's frames advance.
namespace UnityEngine
{
    public static class Time
    {
        static float s_time;
        static float s_deltaTime;
        static float s_timeScale = 1f;

        public static float time
        {
            get { return s_time; }
        }

        public static float deltaTime
        {
            get { return s_deltaTime; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        /// <summary>
        /// Frames played since the reset.
        /// </summary>
        internal static int frameCount;

        internal static void Advance(float realDelta)
        {
            frameCount++;
            s_deltaTime = realDelta * s_timeScale;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0;
            frameCount = 0;
            s_deltaTime = 0;
            s_timeScale = 1f;
        }
    }
}

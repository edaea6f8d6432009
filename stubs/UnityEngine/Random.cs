// Stand-in for the game engine's Random (the engine is not on this machine): ranges drawn from one shared generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_lock = new object();
        private static System.Random s_rng = new System.Random();

        // host: re-seeds the shared generator so a run (the example, the tests) can be repeated.
        public static void InitState(int seed)
        {
            lock (s_lock)
            {
                s_rng = new System.Random(seed);
            }
        }

        // max is exclusive; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            lock (s_lock)
            {
                return s_rng.Next(min, max);
            }
        }

        // Both ends are inclusive.
        public static float Range(float min, float max)
        {
            const int steps = 1 << 24;
            int n;
            lock (s_lock)
            {
                n = s_rng.Next(0, steps + 1);
            }
            if (n == steps)
            {
                return max;
            }
            float value = (float)(min + (max - (double)min) * n / steps);
            float lo = System.Math.Min(min, max);
            float hi = System.Math.Max(min, max);
            return value < lo ? lo : (value > hi ? hi : value);
        }

        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }

        public static float RandomRange(float min, float max)
        {
            return Range(min, max);
        }
    }
}

// Stand-in for the Unity engine (not the engine): frame and fixed-step time.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta = 1f / 60f, accumulator;
        static bool inFixed;
        internal static float frameTime = 1f / 60f;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta * timeScale;
        public static float unscaledDeltaTime => frameDelta;
        /// <summary>
        /// Unlike Unity, this keeps the frame's time inside fixed steps rather than giving
        /// fixedTime.
        /// </summary>
        public static float time { get; private set; }
        public static float fixedTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            frameDelta = frameTime = 1f / 60f; accumulator = 0; inFixed = false;
            timeScale = 1f; fixedDeltaTime = 0.02f;
            time = fixedTime = unscaledTime = realtimeSinceStartup = 0; frameCount = 0;
        }

        internal static void BeginFrame(float dt)
        {
            frameDelta = dt;
            frameCount++;
            time += dt * timeScale;
            unscaledTime += dt;
            // Advances by the given step, unlike Unity, where it follows the real clock.
            realtimeSinceStartup += dt;
            accumulator += dt * timeScale;
        }

        internal static bool TakeFixedStep()
        {
            if (fixedDeltaTime <= 0 || accumulator < fixedDeltaTime - 1e-6f) return false;
            accumulator -= fixedDeltaTime;
            fixedTime += fixedDeltaTime;
            inFixed = true;
            return true;
        }
        internal static void EndFixedStep() => inFixed = false;
    }
}

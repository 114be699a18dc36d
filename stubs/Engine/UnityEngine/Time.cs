// Stand-in for UnityEngine.Time (the engine is not on these machines): simulated time, advanced by EngineLoop
// a fixed step per frame (EngineLoop.FrameStep, 1/30 s) scaled by timeScale, so every run is repeatable.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get { return realtimeSinceStartup; } }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get { return EngineLoop.FrameStep; } }
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            frameCount = 0;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * scale;
            time += deltaTime;
        }
    }
}

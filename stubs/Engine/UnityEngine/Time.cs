// Stand-in for UnityEngine.Time (the engine is not on these machines): simulated time, advanced by EngineLoop
// a fixed step per frame (EngineLoop.FrameStep, 1/30 s) scaled by timeScale, so every run is repeatable.
// FixedUpdate runs on its own step, fixedDeltaTime of game time, as often as the frame's scaled time holds it;
// inside it deltaTime is fixedDeltaTime, as in Unity. The game's moves (Role.MoveToTarget: up to 10 units/s,
// stopping within 0.05) only land with a step of at most 0.01 s: that is the project's fixed timestep.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = DefaultFixedStep;
        internal const float DefaultFixedStep = 0.01f;
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = time = realtimeSinceStartup = 0;
            fixedDeltaTime = DefaultFixedStep;
            frameCount = 0;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            realtimeSinceStartup += step;
            deltaTime = step * scale;
            time += deltaTime;
        }
    }
}

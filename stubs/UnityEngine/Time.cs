// Stand-in for UnityEngine.Time, written for this project: a simulated clock, 0.02 s a frame.
namespace UnityEngine {
    public static class Time {
        public const float FrameSeconds = 0.02f;
        public static float time { get; internal set; }
        public static float deltaTime { get { return FrameSeconds; } }
        public static float fixedDeltaTime { get { return FrameSeconds; } }
        public static int frameCount { get; internal set; }
    }
}

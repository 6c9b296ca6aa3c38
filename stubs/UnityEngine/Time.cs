// Stand-in for UnityEngine.Time (Unity engine stand-in): the clock of PlayerLoop's frames.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, timeScale here never scales time or deltaTime.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime => time;

        public static float unscaledDeltaTime => deltaTime;

        public static float realtimeSinceStartup => (float) PlayerLoop.Stopwatch.Elapsed.TotalSeconds;

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }
}

// Stand-in for UnityEngine.Time: a real clock, advanced once a frame, scaled by timeScale.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static Stopwatch _clock = Stopwatch.StartNew();
        private static double _lastFrame;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }

        internal static void Reset()
        {
            // This also restarts realtimeSinceStartup, which in Unity keeps counting from the
            // application's start.
            _clock = Stopwatch.StartNew();
            _lastFrame = 0;
            time = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }

        internal static void Advance()
        {
            double now = _clock.Elapsed.TotalSeconds;
            unscaledDeltaTime = Mathf.Min((float)(now - _lastFrame), maximumDeltaTime);
            _lastFrame = now;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }
    }
}

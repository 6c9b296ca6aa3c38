// Part of the Unity engine stand-in: runs the frames that the Unity player would run. A program
// calls Run (real time); a test calls Step with the frame's length. Work posted from any thread runs
// on the next frame on the thread that steps the loop, which stands for Unity's main thread. After the
// posted work, the timers and the Frame event, each frame runs the scripts (see Lifecycle). Pause sends
// the pause and resume that the player gets from the OS.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly Stopwatch Stopwatch = Stopwatch.StartNew();

        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static readonly List<Timer> Timers = new List<Timer>();

        /// <summary>Runs once in every frame, after the posted work and the timers, before the scripts.</summary>
        public static event Action Frame;

        /// <summary>Runs the work on the loop's thread in the next frame.</summary>
        public static void Post(Action action) => Posted.Enqueue(action);

        /// <summary>Runs the work in the first frame whose Time.time has reached the given time.</summary>
        public static IDisposable PostAt(float time, Action action)
        {
            var timer = new Timer(time, action);
            lock (Timers)
            {
                Timers.Add(timer);
            }

            return timer;
        }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            var count = Posted.Count;
            for (var i = 0; i < count && Posted.TryDequeue(out var action); i++)
            {
                Invoke(action);
            }

            // A float clock summed frame by frame falls just short of a due time it should reach.
            var now = Time.time + 1e-4f;
            List<Timer> due;
            lock (Timers)
            {
                due = Timers.FindAll(t => t.At <= now);
                Timers.RemoveAll(t => t.At <= now);
            }

            due.Sort((a, b) => a.At.CompareTo(b.At));
            foreach (var timer in due)
            {
                if (!timer.Cancelled)
                {
                    Invoke(timer.Action);
                }
            }

            Frame?.Invoke();
            Lifecycle.RunFrame();
        }

        /// <summary>Runs frames of the given length for the given number of seconds.</summary>
        public static void StepFor(float seconds, float deltaTime = 0.025f)
        {
            var end = Time.time + seconds;
            while (Time.time < end)
            {
                Step(deltaTime);
            }
        }

        /// <summary>Runs frames in real time, about 60 a second, until the condition holds.</summary>
        public static void Run(Func<bool> until, int frameMillis = 16)
        {
            var last = Stopwatch.Elapsed.TotalSeconds;
            while (!until())
            {
                Thread.Sleep(frameMillis);
                var now = Stopwatch.Elapsed.TotalSeconds;
                Step((float) (now - last));
                last = now;
            }
        }

        /// <summary>
        /// The OS's part: the app goes into the background (true) or comes back (false); the awake
        /// behaviours get OnApplicationPause.
        /// </summary>
        public static void Pause(bool paused) => Lifecycle.Broadcast("OnApplicationPause", paused);

        private static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private sealed class Timer : IDisposable
        {
            public Timer(float at, Action action) => (At, Action) = (at, action);

            public float At { get; }

            public Action Action { get; }

            public bool Cancelled { get; private set; }

            public void Dispose() => Cancelled = true;
        }
    }
}

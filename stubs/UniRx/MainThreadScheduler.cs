// Part of the UniRx stand-in: Unity's main thread as a System.Reactive scheduler. Work runs in the
// frames of the Unity stand-in's PlayerLoop, and time is that loop's Time.time, so a test that steps
// the loop steps the timers too. Periodic work (Interval) keeps its own period.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UnityEngine;
using Time = UnityEngine.Time;

namespace UniRx
{
    internal sealed class MainThreadScheduler : IScheduler, ISchedulerPeriodic, IServiceProvider
    {
        public static readonly MainThreadScheduler Instance = new MainThreadScheduler();

        private static readonly DateTimeOffset Origin = DateTimeOffset.UtcNow;

        public DateTimeOffset Now => Origin + TimeSpan.FromSeconds(Time.time);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            var inner = new SingleAssignmentDisposable();
            var cancel = new BooleanDisposable();
            PlayerLoop.Post(() =>
            {
                if (!cancel.IsDisposed)
                {
                    inner.Disposable = action(this, state);
                }
            });
            return new System.Reactive.Disposables.CompositeDisposable(cancel, inner);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            if (dueTime <= TimeSpan.Zero)
            {
                return Schedule(state, action);
            }

            var inner = new SingleAssignmentDisposable();
            var timer = PlayerLoop.PostAt(Time.time + (float) dueTime.TotalSeconds, () => inner.Disposable = action(this, state));
            return new System.Reactive.Disposables.CompositeDisposable(timer, inner);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        /// <summary>System.Reactive asks for the periodic scheduling here; without it, it reschedules after each tick.</summary>
        public object GetService(Type serviceType) => serviceType == typeof(ISchedulerPeriodic) ? this : null;

        /// <summary>
        /// Fires at most once a frame; a frame longer than the period does not queue up ticks.
        /// </summary>
        public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
        {
            var cancel = new BooleanDisposable();
            var seconds = (float) period.TotalSeconds;
            var current = state;
            var next = Time.time + seconds;

            void Tick()
            {
                if (cancel.IsDisposed)
                {
                    return;
                }

                current = action(current);
                next = Math.Max(next + seconds, Time.time + Math.Min(seconds, Time.deltaTime));
                PlayerLoop.PostAt(next, Tick);
            }

            PlayerLoop.PostAt(next, Tick);
            return cancel;
        }
    }
}

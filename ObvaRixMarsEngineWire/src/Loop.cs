/*
 * Runs a growing list of actions repeatedly on a fixed interval, either on the main thread or on
 * the timer's own thread. Insert registers actions, Run starts the timer subscription, and Stop
 * disposes it. An exception thrown by an action is reported through Listener as an error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UniRx;

namespace ObvaRix.Mars.Engine.Wire
{
    public class Loop
    {
        /// <summary>
        /// Actions run in insertion order on every tick, and nothing removes them.
        /// </summary>
        private readonly List<Action> actions = new List<Action>();
        private readonly TimeSpan delay;
        private readonly ISubject<Unit> listener = new Subject<Unit>();
        private readonly bool isMainThread;
        private IDisposable loop;

        public Loop(int delay, bool isMainThread = true)
        {
            this.delay = TimeSpan.FromMilliseconds(delay);
            this.isMainThread = isMainThread;
        }

        public void Insert(Action action)
        {
            actions.Add(action);
        }

        public void Run()
        {
            // Interval first fires after one full delay, so a delay of 50 gives ticks at roughly
            // 50, 100 and 150 ms.
            var observable = isMainThread ? Observable.Interval(delay).ObserveOnMainThread() : Observable.Interval(delay);
            loop = observable.Subscribe(t =>
            {
                var stopWatch = Stopwatch.StartNew();
                // Takes a snapshot so that an action calling Insert mid-tick doesn't modify the
                // list being enumerated. The new action runs from the next tick.
                var counter = actions.ToList();
                try
                {
                    foreach (var action in counter) action();
                }
                catch (Exception e)
                {
                    // A throwing action skips the rest of this tick's actions. The interval keeps
                    // running, but an errored subject delivers nothing more to subscribers.
                    listener.OnError(e);
                }

                stopWatch.Stop();
            });
        }

        public void Stop()
        {
            loop.Dispose();
            loop = null;
        }

        public IObservable<Unit> Listener => listener;
    }
}

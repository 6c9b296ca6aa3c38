// Stand-in of UniRx.Observable (UniRx stand-in): factories and operators handed on to
// System.Reactive. Time runs on Unity's main thread, as UniRx does in a Unity player.
using System;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, MainThreadScheduler.Instance);

        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, MainThreadScheduler.Instance);

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) =>
            System.Reactive.Linq.Observable.ObserveOn(source, MainThreadScheduler.Instance);
    }
}

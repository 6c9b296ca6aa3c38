// Stand-in of UniRx.Observable (UniRx stand-in): factories and operators handed on to
// System.Reactive. Time runs on Unity's main thread, as UniRx does in a Unity player.
using System;
using System.Linq;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, MainThreadScheduler.Instance);

        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, MainThreadScheduler.Instance);

        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) =>
            System.Reactive.Linq.Observable.ObserveOn(source, MainThreadScheduler.Instance);

        /// <summary>Subscribes to the source in the next frame of the main thread.</summary>
        public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source) =>
            Rx.SubscribeOn(source, MainThreadScheduler.Instance);

        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

        public static IObservable<T> Empty<T>() => Rx.Empty<T>();

        /// <summary>
        /// Ends with the given error, also when it is null: the subscriber's error handler then gets null.
        /// </summary>
        public static IObservable<T> Throw<T>(Exception error) => new ThrowObservable<T>(error);

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler) =>
            Rx.Create<T>(observer =>
            {
                Action<T> handler = observer.OnNext;
                addHandler(handler);
                return () => removeHandler(handler);
            });

        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler) =>
            Rx.Create<Unit>(observer =>
            {
                Action handler = () => observer.OnNext(Unit.Default);
                addHandler(handler);
                return () => removeHandler(handler);
            });

        /// <summary>
        /// The last value of each source, in the order of the sources, once all have completed.
        /// </summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources) =>
            Rx.Select(Rx.Zip(sources.Select(s => Rx.TakeLast(s, 1))), values => values.ToArray());
    }
}

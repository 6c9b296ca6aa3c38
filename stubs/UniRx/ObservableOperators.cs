// Part of the UniRx stand-in: the operators the game calls on IObservable, handed on to
// System.Reactive. UniRx's forms that Rx.NET lacks (DoOn*, ContinueWith) are written over Rx.NET's.
using System;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Rx.Where(source, predicate);

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) =>
            Rx.Select(source, selector);

        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) =>
            Rx.SelectMany(source, selector);

        public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Repeat(source);

        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) =>
            Rx.Do(source, _ => { }, onCompleted);

        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) =>
            Rx.Do(source, _ => { }, onError);

        public static IObservable<T> DoOnTerminate<T>(this IObservable<T> source, Action onTerminate) =>
            Rx.Do(source, _ => { }, _ => onTerminate(), onTerminate);

        /// <summary>Runs the action each time the stream is subscribed, before the source is.</summary>
        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe) =>
            Rx.Defer(() =>
            {
                onSubscribe();
                return source;
            });

        /// <summary>
        /// When the source completes, goes on with the stream made from its last value; a source that
        /// completes empty ends the whole.
        /// </summary>
        public static IObservable<TResult> ContinueWith<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) =>
            Rx.SelectMany(Rx.TakeLast(source, 1), selector);
    }
}

// Stand-in of UniRx's UnityEvent.AsObservable (UniRx stand-in): a listener of the event while
// subscribed.
using System;
using UnityEngine.Events;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) =>
            Rx.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(listener);
                return () => unityEvent.RemoveListener(listener);
            });

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) =>
            Rx.Create<T>(observer =>
            {
                UnityAction<T> listener = observer.OnNext;
                unityEvent.AddListener(listener);
                return () => unityEvent.RemoveListener(listener);
            });
    }
}

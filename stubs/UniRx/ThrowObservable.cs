// Part of the UniRx stand-in: the stream of Observable.Throw, which hands its error on as it is, null
// included (System.Reactive refuses a null error).
using System;

namespace UniRx
{
    internal sealed class ThrowObservable<T> : IObservable<T>
    {
        private readonly Exception error;

        public ThrowObservable(Exception error) => this.error = error;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnError(error);
            return System.Reactive.Disposables.Disposable.Empty;
        }
    }
}

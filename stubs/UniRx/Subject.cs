// Stand-in of UniRx.Subject (UniRx stand-in): hands on to System.Reactive's Subject.
using System;

namespace UniRx
{
    public sealed class Subject<T> : ISubject<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public bool HasObservers => inner.HasObservers;

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }
}

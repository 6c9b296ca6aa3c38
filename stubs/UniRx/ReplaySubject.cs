// Stand-in of UniRx.ReplaySubject (UniRx stand-in): hands on to System.Reactive's ReplaySubject.
using System;

namespace UniRx
{
    public sealed class ReplaySubject<T> : ISubject<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.ReplaySubject<T> inner;

        public ReplaySubject() => inner = new System.Reactive.Subjects.ReplaySubject<T>();

        public ReplaySubject(int bufferSize) => inner = new System.Reactive.Subjects.ReplaySubject<T>(bufferSize);

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }
}

// Stand-in of UniRx.Operators.OperatorObserverBase (UniRx stand-in): the observer of an operator,
// passing on to `observer`. Dispose ends the subscription and stops passing anything on.
using System;
using System.Threading;
using System.Reactive;

namespace UniRx.Operators
{
    public abstract class OperatorObserverBase<TSource, TResult> : IDisposable, IObserver<TSource>
    {
        protected IObserver<TResult> observer;

        private IDisposable cancel;

        protected OperatorObserverBase(IObserver<TResult> observer, IDisposable cancel)
        {
            this.observer = observer;
            this.cancel = cancel;
        }

        public abstract void OnNext(TSource value);

        public abstract void OnError(Exception error);

        public abstract void OnCompleted();

        public void Dispose()
        {
            observer = Observer.Create<TResult>(_ => { }, _ => { }, () => { });
            Interlocked.Exchange(ref cancel, null)?.Dispose();
        }
    }
}

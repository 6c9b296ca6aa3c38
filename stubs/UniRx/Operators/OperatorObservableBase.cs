// Stand-in of UniRx.Operators.OperatorObservableBase (UniRx stand-in): the base of an operator that
// subscribes through SubscribeCore. With the flag set, the subscription runs on the current thread's
// queue, so that work it schedules on that thread waits until it is made.
using System;
using System.Reactive.Concurrency;

namespace UniRx.Operators
{
    public abstract class OperatorObservableBase<T> : IObservable<T>
    {
        private readonly bool isRequiredSubscribeOnCurrentThread;

        protected OperatorObservableBase(bool isRequiredSubscribeOnCurrentThread)
        {
            this.isRequiredSubscribeOnCurrentThread = isRequiredSubscribeOnCurrentThread;
        }

        public bool IsRequiredSubscribeOnCurrentThread() => isRequiredSubscribeOnCurrentThread;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = new SingleAssignmentDisposable();
            if (isRequiredSubscribeOnCurrentThread)
            {
                Scheduler.CurrentThread.Schedule(() => subscription.Disposable = SubscribeCore(observer, subscription));
            }
            else
            {
                subscription.Disposable = SubscribeCore(observer, subscription);
            }

            return subscription;
        }

        protected abstract IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel);
    }
}

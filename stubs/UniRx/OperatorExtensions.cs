// Part of the UniRx stand-in: whether an operator over the source subscribes on the current thread's
// queue. A source that is not such an operator asks for it.
using System;
using UniRx.Operators;

namespace UniRx
{
    public static class OperatorExtensions
    {
        public static bool IsRequiredSubscribeOnCurrentThread<T>(this IObservable<T> source) =>
            !(source is OperatorObservableBase<T> operatorObservable) || operatorObservable.IsRequiredSubscribeOnCurrentThread();
    }
}

// Stand-in of UniRx's subject interfaces (UniRx stand-in).
using System;

namespace UniRx
{
    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult>
    {
    }

    public interface ISubject<T> : ISubject<T, T>
    {
    }
}

// Stand-in of UniRx's AddTo (UniRx stand-in): ties a subscription to what disposes it.
using System;

namespace UniRx
{
    public static partial class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}

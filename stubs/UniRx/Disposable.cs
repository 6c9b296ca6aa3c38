// Stand-in of UniRx.Disposable (UniRx stand-in): a disposable that runs the given action once.
using System;

namespace UniRx
{
    public static class Disposable
    {
        public static IDisposable Create(Action dispose) => System.Reactive.Disposables.Disposable.Create(dispose);
    }
}

// Stand-in of UniRx.StableCompositeDisposable (UniRx stand-in): hands on to System.Reactive's.
using System;

namespace UniRx
{
    public static class StableCompositeDisposable
    {
        public static IDisposable Create(IDisposable disposable1, IDisposable disposable2) =>
            System.Reactive.Disposables.StableCompositeDisposable.Create(disposable1, disposable2);
    }
}

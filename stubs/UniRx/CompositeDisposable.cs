// Stand-in of UniRx.CompositeDisposable (UniRx stand-in): hands on to System.Reactive's.
using System;

namespace UniRx
{
    public sealed class CompositeDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item) => inner.Add(item);

        /// <summary>Disposes and removes what it holds; it takes more afterwards.</summary>
        public void Clear() => inner.Clear();

        public void Dispose() => inner.Dispose();
    }
}

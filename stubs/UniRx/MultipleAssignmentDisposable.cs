// Stand-in of UniRx.MultipleAssignmentDisposable (UniRx stand-in): hands on to System.Reactive's; a new
// assignment does not dispose the one before.
using System;

namespace UniRx
{
    public sealed class MultipleAssignmentDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.MultipleAssignmentDisposable inner = new System.Reactive.Disposables.MultipleAssignmentDisposable();

        public IDisposable Disposable
        {
            get => inner.Disposable;
            set => inner.Disposable = value;
        }

        public void Dispose() => inner.Dispose();
    }
}

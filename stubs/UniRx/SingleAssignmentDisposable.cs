// Stand-in of UniRx.SingleAssignmentDisposable (UniRx stand-in): hands on to System.Reactive's, which
// takes one assignment and throws on a second.
using System;

namespace UniRx
{
    public sealed class SingleAssignmentDisposable : IDisposable
    {
        private readonly System.Reactive.Disposables.SingleAssignmentDisposable inner = new System.Reactive.Disposables.SingleAssignmentDisposable();

        public IDisposable Disposable
        {
            get => inner.Disposable;
            set => inner.Disposable = value;
        }

        public void Dispose() => inner.Dispose();
    }
}

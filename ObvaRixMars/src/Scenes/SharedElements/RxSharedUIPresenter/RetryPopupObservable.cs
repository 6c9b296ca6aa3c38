/*
 * Wraps a source observable so that errors of type TException open a popup instead of ending the
 * sequence. The retry button resubscribes to the source, and any other button completes the
 * sequence. The popup is customized again for each exception so it can show the latest error.
 * Values pass through and close the popup, other error types are forwarded, and completion closes
 * the popup. The source subscription and the popup's button subscription are disposed together.
 */
using System;
using UniRx;
using UniRx.Operators;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;

namespace ObvaRix.Mars.Scenes.SharedElements
{
    public static partial class RxSharedUIPresenter
    {
    public class RetryPopupObservable<T, TException> : OperatorObservableBase<T>
        where TException : Exception
    {
        private readonly IObservable<T> source;
        private readonly Action<PopupBehaviour, TException> customizePopupForEachException;
        private readonly Action<PopupBehaviour> initPopup;
        private readonly string retryButton;
        private readonly WxScene scene;

        public RetryPopupObservable(IObservable<T> source, WxScene scene, Action<PopupBehaviour> initPopup, Action<PopupBehaviour, TException> customizePopupForEachException,
            string retryButton
        ) : base(source.IsRequiredSubscribeOnCurrentThread())
        {
            this.source = source;
            this.customizePopupForEachException = customizePopupForEachException;
            this.initPopup = initPopup;
            this.retryButton = retryButton;
            this.scene = scene;
        }

        protected override IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel)
        {
            return new RetryPopupObserver(this, observer, cancel, scene).Run();
        }

        private class RetryPopupObserver : SingletonPopupObserver<T, T>
        {
            private readonly RetryPopupObservable<T, TException> parent;

            /// <summary>
            /// Replaced on every retry, so it always holds the latest source subscription.
            /// </summary>
            private MultipleAssignmentDisposable sourceSubscription;

            public RetryPopupObserver(RetryPopupObservable<T, TException> parent, IObserver<T> observer, IDisposable cancel, WxScene scene) : base(observer, cancel, scene)
            {
                this.parent = parent;
            }

            public override IDisposable Run()
            {
                var popupDisposable = base.Run();
                // The source is subscribed at once; the popup appears only after the first
                // TException.
                sourceSubscription = new MultipleAssignmentDisposable {Disposable = parent.source.Subscribe(this)};
                return StableCompositeDisposable.Create(sourceSubscription, popupDisposable);
            }

            /// <summary>
            /// Shows the spinner and disables the buttons while the new attempt runs. The
            /// replacement subscription is stored before the old one is disposed.
            /// </summary>
            private void Retry()
            {
                ShowStartProcess();
                var old = sourceSubscription.Disposable;
                sourceSubscription.Disposable = parent.source.Subscribe(this);
                old?.Dispose();
            }

            /// <summary>
            /// The popup closes after the value is forwarded, but the sequence stays open until the
            /// source completes.
            /// </summary>
            public override void OnNext(T value)
            {
                ShowEndProcess();
                observer.OnNext(value);
                ClosePopupIfNeeded();
            }

            /// <summary>
            /// The spinner is cleared first so the popup is usable again. A TException is not
            /// forwarded, which leaves the operator waiting for a button press.
            /// </summary>
            public override void OnError(Exception error)
            {
                ShowEndProcess();
                if (error is TException exceprion)
                {
                    InitPopupIfNeededWithException(exceprion);
                }
                else
                {
                    try
                    {
                        observer.OnError(error);
                    }
                    finally
                    {
                        Dispose();
                    }
                }
            }

            public override void OnCompleted()
            {
                try
                {
                    ShowEndProcess();
                    ClosePopupIfNeeded();
                    observer.OnCompleted();
                }
                finally
                {
                    Dispose();
                }
            }

            /// <summary>
            /// The per-exception customization runs after the popup is created or reopened, and
            /// receives the current exception.
            /// </summary>
            private void InitPopupIfNeededWithException(TException error)
            {
                InitPopupIfNeeded();
                parent.customizePopupForEachException?.Invoke(Popup, error);
            }

            protected override void CustomizePopup(PopupBehaviour popup)
            {
                // Any-button and outside-tap closing are off, so the popup stays until the user
                // picks retry or another button; initPopup runs after this and may change those
                // settings.
                popup.CloseOnAnyButton = false;
                popup.OutSideTapClose = false;
                if (parent.initPopup != null)
                {
                    parent.initPopup(popup);
                }
                else
                {
                    base.CustomizePopup(popup);
                }
            }

            /// <summary>
            /// For example, with retryButton "Retry", pressing "Retry" resubscribes to the source,
            /// while pressing "Cancel" completes the sequence without a value. Errors and
            /// completion of the button stream are handled the same way as the source's.
            /// </summary>
            protected override IDisposable SupscribeOnPopup(IObservable<string> buttonsObservable)
            {
                return buttonsObservable.Subscribe(x =>
                {
                    if (x.Equals(parent.retryButton))
                    {
                        Retry();
                    }
                    else
                    {
                        OnCompleted();
                    }
                }, OnError, OnCompleted);
            }
        }
    }
    }
}

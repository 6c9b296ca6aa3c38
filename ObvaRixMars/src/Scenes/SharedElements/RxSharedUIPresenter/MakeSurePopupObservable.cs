/*
 * Observable that shows a confirmation popup on subscription and emits true when the pressed
 * button's name equals the configured one, or false for any other button. By default the popup
 * closes on any button and on outside taps, so one value is emitted and the sequence completes. An
 * initialization action may change those settings, since it runs after them. Errors from the
 * popup's button stream close the popup and are passed on.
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
    public class MakeSurePopupObservable : OperatorObservableBase<bool>
    {
        private readonly Action<PopupBehaviour> initPopupAction;
        private readonly string makeShureButtonName;
        private readonly WxScene scene;

        /// <summary>
        /// base(true) makes UniRx subscribe on the current thread. With no button name given, every
        /// press is compared against null and emits false.
        /// </summary>
        public MakeSurePopupObservable(WxScene scene, Action<PopupBehaviour> initPopupAction, string makeShureButtonName = null) : base(true)
        {
            this.makeShureButtonName = makeShureButtonName;
            this.initPopupAction = initPopupAction;
            this.scene = scene;
        }

        protected override IDisposable SubscribeCore(IObserver<bool> observer, IDisposable cancel)
        {
            // Run opens the popup immediately and returns the button subscription as the handle.
            return new RetryPopupObserver(this, observer, cancel, scene).Run();
        }

        private class RetryPopupObserver : BasePopupObserver<bool, bool>
        {
            private readonly MakeSurePopupObservable parent;

            public RetryPopupObserver(MakeSurePopupObservable parent, IObserver<bool> observer, IDisposable cancel, WxScene scene) : base(observer, cancel, scene)
            {
                this.parent = parent;
            }

            public override IDisposable Run()
            {
                var popupDisposable = base.Run();
                InitPopupIfNeeded();
                return popupDisposable;
            }

            protected override IDisposable SupscribeOnPopup(IObservable<string> buttonsObservable)
            {
                // For example, with makeShureButtonName "Yes", pressing "Yes" emits true and
                // pressing "No" emits false.
                return buttonsObservable.Subscribe(x => OnNext(x.Equals(parent.makeShureButtonName)), OnError, OnCompleted);
            }

            /// <summary>
            /// After forwarding the value, it completes only if the popup still exists and closes
            /// on any button; otherwise the popup stays open for more presses.
            /// </summary>
            public override void OnNext(bool value)
            {
                observer.OnNext(value);
                if (null != Popup && Popup.CloseOnAnyButton)
                {
                    OnCompleted();
                }
            }

            public override void OnError(Exception error)
            {
                // The popup is closed before the error is forwarded; the observer is then disposed.
                ClosePopupIfNeeded();
                try
                {
                    observer.OnError(error);
                }
                finally
                {
                    Dispose();
                }
            }

            /// <summary>
            /// The popup is closed and the observer disposed even if the downstream observer
            /// throws.
            /// </summary>
            public override void OnCompleted()
            {
                try
                {
                    observer.OnCompleted();
                }
                finally
                {
                    ClosePopupIfNeeded();
                    Dispose();
                }
            }

            protected override void CustomizePopup(PopupBehaviour popup)
            {
                // These flags are set before initPopupAction so that the action can override them;
                // the base default of PopupType.None applies only when no action is given.
                popup.CloseOnAnyButton = true;
                popup.OutSideTapClose = true;
                if (parent.initPopupAction != null)
                {
                    parent.initPopupAction(popup);
                }
                else
                {
                    base.CustomizePopup(popup);
                }
            }
        }
    }
    }
}

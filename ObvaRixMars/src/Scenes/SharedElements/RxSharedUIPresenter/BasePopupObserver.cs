/*
 * Base observer for operators that drive a popup. It creates the popup for its scene on demand,
 * customizes it once, opens it and hands the stream of pressed button names to the subclass. Run
 * must be called before InitPopupIfNeeded, because Run creates the disposable that holds the
 * button subscription. Subclasses toggle a spinner and disabled buttons around work in progress
 * and close the popup when they are done.
 */
using System;
using UniRx;
using UniRx.Operators;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;

namespace ObvaRix.Mars.Scenes.SharedElements
{
    public static partial class RxSharedUIPresenter
    {
    public abstract class BasePopupObserver<TSource, TResult> : OperatorObserverBase<TSource, TResult>
    {
        private readonly WxScene scene;
        /// <summary>
        /// Holds the button subscription; Run returns it, so disposing the operator also ends that
        /// subscription.
        /// </summary>
        private SingleAssignmentDisposable popupSubscription;
        protected virtual PopupBehaviour Popup { get; set; }

        protected BasePopupObserver(IObserver<TResult> observer, IDisposable cancel, WxScene scene) : base(observer, cancel)
        {
            this.scene = scene;
        }

        public virtual IDisposable Run()
        {
            return popupSubscription = new SingleAssignmentDisposable();
        }

        /// <summary>
        /// A popup is created and customized only when none exists; opening it and subscribing to
        /// its buttons happen on every call.
        /// </summary>
        protected void InitPopupIfNeeded()
        {
            if (Popup == null)
            {
                Popup = SharedUiPresenterBehaviour.CreatePopup(scene);
                CustomizePopup(Popup);
            }

            popupSubscription.Disposable = SupscribeOnPopup(Popup.Open()).AddToPopup(Popup);
        }

        /// <summary>
        /// Clears Popup even if it was already null, so the next InitPopupIfNeeded creates a fresh
        /// popup.
        /// </summary>
        protected void ClosePopupIfNeeded()
        {
            if (Popup != null)
            {
                Popup.Close();
            }

            Popup = null;
        }

        /// <summary>
        /// Adds the spinner and disable-buttons flags on top of whatever type is already set;
        /// ShowEndProcess removes only those two flags.
        /// </summary>
        protected void ShowStartProcess()
        {
            if (Popup != null)
            {
                Popup.CurrentPopupType |= PopupBehaviour.PopupType.WithSpiner;
                Popup.CurrentPopupType |= PopupBehaviour.PopupType.DisableButtons;
            }
        }

        protected void ShowEndProcess()
        {
            if (Popup != null)
            {
                Popup.CurrentPopupType &= ~PopupBehaviour.PopupType.WithSpiner;
                Popup.CurrentPopupType &= ~PopupBehaviour.PopupType.DisableButtons;
            }
        }

        protected virtual void CustomizePopup(PopupBehaviour popup)
        {
            popup.CurrentPopupType = PopupBehaviour.PopupType.None;
        }

        protected abstract IDisposable SupscribeOnPopup(IObservable<string> buttonsObservable);
    }
    }
}

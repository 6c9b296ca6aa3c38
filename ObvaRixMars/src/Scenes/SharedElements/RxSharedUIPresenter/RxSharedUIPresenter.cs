using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;

namespace ObvaRix.Mars.Scenes.SharedElements
{
    /// <summary>
    /// The shared UI (process view and popups) of a scene, presented as streams.
    /// </summary>
    public static partial class RxSharedUIPresenter
    {
        /// <summary>
        /// Shows the scene's process view while the source runs (see ShowProcessObservable); a caller
        /// that fills the view (the match search) gets the find-game view.
        /// </summary>
        public static IObservable<T> AsProcessView<T>(this IObservable<T> source, WxScene scene,
            Action<GameObject> processViewAction = null)
        {
            return new ShowProcessObservable<T>(source, scene, processViewAction, null != processViewAction);
        }

        /// <summary>
        /// On an error, shows a popup that customizePopup fills for it, hands the button pressed to
        /// onButton (where a retry starts the work again), and passes the error on.
        /// </summary>
        public static IObservable<T> OnErrorRetryWithPopup<T>(this IObservable<T> source, WxScene scene,
            Action<PopupBehaviour, Exception> customizePopup, Action<string> onButton)
        {
            return source.DoOnError(ex =>
            {
                var popup = SharedUiPresenterBehaviour.CreatePopup(scene);
                if (popup == null)
                {
                    return;
                }

                popup.OutSideTapClose = false;
                popup.CloseOnAnyButton = true;
                customizePopup?.Invoke(popup, ex);
                popup.Open().Subscribe(buttonName => onButton?.Invoke(buttonName));
            });
        }
    }
}

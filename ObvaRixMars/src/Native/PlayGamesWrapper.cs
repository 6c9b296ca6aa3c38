using System;
using UniRx;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Native
{
    /// <summary>
    /// Google Play Games sign-in, started from the settings' Google button after it shows the
    /// progress overlay. Play Games is there only on Android devices; elsewhere its local player is
    /// never signed in, so the flow ends here: the overlay is hidden and the error shown.
    /// </summary>
    public static class PlayGamesWrapper
    {
        public static void Authorize()
        {
            var error = new InvalidOperationException("Google Play Games: the local player is not signed in");
            var (title, body) = error.GetTextForPopup();
            SharedUiPresenterBehaviour.HideProcess(WxScene.Menu, false);
            RxSharedUIPresenter.PopupObservable.ShowError(WxScene.Menu, title.ToUpper(), body).Subscribe();
        }
    }
}

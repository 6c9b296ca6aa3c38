/*
 * Debug menu actions: reload the root scene, start over with a new account, save the match and
 * play a click sound. Relogin asks for confirmation, clears all PlayerPrefs and the current
 * account, and then runs the login chain. That chain authorizes, loads meta data for the result
 * and initializes the shop. If it fails, a Retry popup loops back into Relogin.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements;


namespace ObvaRix.Mars.Scenes.Menu.Debug
{
    public class DebugBehaviour : MonoBehaviour
    {
        public void Reloading()
        {
            // Returns to the root scene; the meaning of the two boolean flags belongs to
            // NavigationManager.
            NavigationManager.Instance.LoadScene(WxScene.Root, null, true, true);
        }

        /// <summary>
        /// Once the player is sure, clears every PlayerPrefs key; "No thanks" keeps the stored data.
        /// </summary>
        public void Relogin()
        {
            RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu, popup =>
            {
                popup.InitButtons("Sure", "No thanks");
                popup.BodyText = "If create a new account you lost all current progress.\nAre you sure want to create a new account?";
                popup.TitleText = "Are you sure";
            }, "Sure", () =>
            {
                // Prefs are wiped and the current account is set to null before authorizing, so
                // the chain below starts from an empty local state.
                PlayerPrefs.DeleteAll();
                AuthorizationManager.Instance.CurrentAccount = null;
                RunLoginChain();
            });
        }
        
        private void RunLoginChain()
        {
            // Authorizes, then loads meta data for the result; on error shows a Retry popup, and
            // Retry runs the whole Relogin flow again, asking once more before clearing prefs.
            AuthorizationManager.Instance.Authorize(true)
                .SelectMany(x => MetaManager.Instance.InitDataAsync(x, true)).DoOnCompleted(() => WxLogger.Info("InitDataAsync end"))
                .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
                {
                    popup.InitButtons(@_.GetString("Retry").ToUpper());
                    popup.CurrentPopupType = PopupBehaviour.PopupType.None;
                    var text = ex.GetTextForPopup();
                    popup.TitleText = text.Item1;
                    popup.BodyText = text.Item2;
                }, buttonName =>
                {
                    // The name is compared against the same localized, upper-cased label given to
                    // InitButtons, so both must be changed together.
                    if (string.Equals(buttonName, @_.GetString("Retry").ToUpper()))
                    {
                        Relogin();
                    }
                }).AsProcessView(WxScene.Menu).Subscribe(x =>
                {
                    // The shop is initialized only after authorization and meta data loading have
                    // both succeeded.
                    ShopManager.Instance.Init();
                    WxLogger.Info(x);
                }, ex => WxLogger.Err(ex));
        }

        [UsedImplicitly]
        public void SaveGame()
        {
            // Saves the match through MetaManager and then plays a click sound that is not doubled
            // if one is already playing.
            MetaManager.Instance.MatchSave();
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
        }

        [UsedImplicitly]
        public void SendLogs()
        {
        }
    }
}

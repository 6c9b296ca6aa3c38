/*
 * Loads the daily reward data from the server, keeps the latest response, and decides whether to
 * show the daily popup; a claim either opens the fortune wheel or sends a claim request. The
 * workingDisposible field is shared by both requests as a busy flag, so GetRevardIfPosible does
 * nothing while either one is pending. After a successful claim completes, UpdateDailyRewards runs
 * again, so the popup and the wheel items are refreshed from the new response. Start triggers the
 * first load, and Awake publishes the static Instance.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.DailyRewards;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using Random = System.Random;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards
{
    public class DailyRewardsManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the subscription of the pending request, or null when nothing is pending; every
        /// callback that ends a request disposes it and sets it back to null.
        /// </summary>
        private IDisposable workingDisposible;

        /// <summary>
        /// Assigned in Awake, so Instance is null until then, and the last object to awake replaces
        /// any earlier one.
        /// </summary>
        private static DailyRewardsManager instance;
        
        [SerializeField]
        private DailyPopupBehaviour dailyPopupBehaviour;
        
        [SerializeField]
        private WheelOfFortune.WheelFortuneBehaviour wheelFortuneBehaviour;

        /// <summary>
        /// The last server response, read by FreeGift and DebuGiftDef; ShowDaylyPopupIfNeeded
        /// replaces it on every load, including with null.
        /// </summary>
        private DailyRewardsDef lastDailyRewardsData;

        public static DailyRewardsManager Instance => instance;
        
        private void Awake()
        {
           instance = this;
        }
        
        void Start()
        {
           UpdateDailyRewards();
        }       

        public void UpdateDailyRewards()
        {
           // The busy flag is cleared before the result is handled, so a claim started from the
           // popup at this point is not reported as busy.
           workingDisposible = Executor
                .Execute(new GetDailyRewards())
                .AsProcessView(WxScene.Menu)
                .Subscribe(x =>
                {
                   workingDisposible.DisposeSafe();
                   workingDisposible = null;
                   ShowDaylyPopupIfNeeded(x);
                }, ex =>
                {
                   ex.Err();
                   workingDisposible.DisposeSafe();
                   workingDisposible = null;
                })
                .AddTo(this);            
        }

        /// <summary>
        /// Returns true when a claim was started or one is already pending, and false only when no
        /// gift qualifies. With the debug flag, the first gift not yet taken qualifies; otherwise
        /// only the first gift with CanTake qualifies. A wheel gift closes the daily popup and
        /// hands over to the wheel instead of sending a request from here.
        /// </summary>
        public bool GetRevardIfPosible()
        {
            if (workingDisposible != null)
            {
                return true;
            }
            
            var freeGift = PrefsStorage.Instance.DebugDaily
                ? DebuGiftDef()
                : FreeGift();
            
            if (freeGift != null)
            {
                if (freeGift.IsWheel)
                {
                   dailyPopupBehaviour.Close();
                   wheelFortuneBehaviour.Open();
                }
                else
                {
                   GetRevard();
                }

               return true;
            }
            
            return false;
        }

        /// <summary>
        /// Yields null when there is no data, the list is null or empty, or no non-null gift has
        /// CanTake; otherwise it returns the first gift in list order.
        /// </summary>
        private GiftDef FreeGift()
        {
            GiftDef current = null;
            if (lastDailyRewardsData != null && !lastDailyRewardsData.GiftDefs.IsNullOrEmpty() &&
                lastDailyRewardsData.GiftDefs.Any(x => x != null && x.CanTake))
            {
                current = lastDailyRewardsData.GiftDefs.FirstOrDefault(x => x != null && x.CanTake);
            }

            return current;
        }
        
        private GiftDef DebuGiftDef()
        {
            GiftDef current = null;
            if (lastDailyRewardsData != null && !lastDailyRewardsData.GiftDefs.IsNullOrEmpty() &&
                lastDailyRewardsData.GiftDefs.Any(x => x != null && !x.IsTaken))
            {
                current = lastDailyRewardsData.GiftDefs.FirstOrDefault(x => x != null && !x.IsTaken);
            }

            return current;
        }

        /// <summary>
        /// Every emitted value is applied to the meta data and logged. Only on completion is the
        /// busy flag cleared and the reward data fetched again, so the next popup reflects the
        /// claimed gift.
        /// </summary>
        private void GetRevard()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            workingDisposible = Executor
                .Execute(new GetUseRevard())
                .AsProcessView(WxScene.Menu)
                .Subscribe(x =>
                {
                    MetaManager.Instance.MetaData.UpdateValue(x);
                    AnalyticsWrapper.LogGetDailyReward(x);
                }, ex =>
                {
                    ex.Err();
                    // The flag is cleared after an error so later claims can send a new request.
                    workingDisposible.DisposeSafe();
                    workingDisposible = null;
                    if (dailyPopupBehaviour != null && dailyPopupBehaviour.IsOpen)
                    {
                        dailyPopupBehaviour.Close();
                    }
                }, () =>
                {
                    workingDisposible.DisposeSafe();
                    workingDisposible = null;
                    UpdateDailyRewards();
                })
                .AddTo(this);
        }

        /// <summary>
        /// The previous response is captured before it is overwritten, so the condition below can
        /// tell the first load (null) from a refresh after a claim.
        /// </summary>
        private void ShowDaylyPopupIfNeeded(DailyRewardsDef dailyRewardsDef)
        {
            var lastRevardData = lastDailyRewardsData;
            lastDailyRewardsData = dailyRewardsDef;
            if (dailyRewardsDef == null)
            {
                return;
            }
            
            NotificationsBehaviour.UpdateDailyRevardTime(dailyRewardsDef.LeftTime);
            
            // SetItems also resets the wheel view to its ready-to-spin layout whenever the item
            // list is non-empty.
            wheelFortuneBehaviour.SetItems(dailyRewardsDef.WheelItems);
            
            // && binds tighter than ||, so the debug flag always shows the popup. Otherwise the
            // session number must be above 1, and either the timer has run out or an earlier
            // response exists. Example: on the first load with LeftTime 3600 in session 5, the
            // popup stays hidden; after a claim's refresh in the same session, it is shown; in
            // session 1 it never shows without the debug flag.
            if (PrefsStorage.Instance.DebugDaily || 
                (dailyRewardsDef.LeftTime <= 0L || lastRevardData != null) &&
                PrefsStorage.Instance.SessionNumber > 1)
            {
                dailyPopupBehaviour.ShowCurrentRevars(dailyRewardsDef);
            }
        }
    }
}

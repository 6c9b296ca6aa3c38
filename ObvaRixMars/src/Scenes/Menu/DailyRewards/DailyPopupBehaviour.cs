/*
 * Daily-rewards popup. ShowCurrentRevars either starts a countdown to the next reward or shows a
 * claim prompt, then fills the day cells from the gift list and opens the popup. The single button
 * tries to claim a reward through DailyRewardsManager and closes the popup only when nothing could
 * be claimed. When the countdown finishes, the rewards are refreshed and the text switches to the
 * claim prompt.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards
{
    public class DailyPopupBehaviour : UiNavogationItemsBehaviour
    {
        [SerializeField] private TimerBehaviour timerBehaviour;
        [SerializeField] private Text timerText;
        [SerializeField] private DailyRewardCellBehaviour[] rewards;
		[SerializeField] private Button getRewardButton;

		private void Awake()
		{
			getRewardButton.OnClickAsObservable().Subscribe(_ => CloseOrGetRevard()).AddTo(this);
		}

		/// <summary>
		/// A null definition returns without opening the popup.
		/// </summary>
		public void ShowCurrentRevars(DailyRewardsDef dailyRewards)
        {
            if (dailyRewards == null)
            {
                return;
            }

            StartTimerIfNeeded(dailyRewards);
            UpdatedDailyItems(dailyRewards);

            Open();
        }

        private void CloseOrGetRevard()
        {
            // A successful claim keeps the popup open, so the same button closes it on the next
            // press.
            if (!DailyRewardsManager.Instance.GetRevardIfPosible())
            {
                Close();
            }
        }
        
        private void UpdatedDailyItems(DailyRewardsDef dailyRewards)
        {
            var giftDefs = dailyRewards.GiftDefs;
            
            if (giftDefs.Length != rewards.Length)
            {
                WxLogger.Err($"DailyRevards Length: GiftDefs.Length({giftDefs.Length}) != Views.Length({rewards.Length})");
                // On a count mismatch the last gifts are kept: for example, 9 gifts and 7 cells
                // use gifts 3 to 9. With fewer gifts than cells, all gifts are kept and the
                // remaining cells keep their previous content.
                giftDefs = giftDefs.Reverse().Take(rewards.Length).Reverse().ToArray();
            }
            
            var rewardsQueue = new Queue<DailyRewardCellBehaviour>(rewards);
            foreach (var item in giftDefs)
            {
                if (rewardsQueue.Count == 0)
                {
                    break;
                }
                
                // While the countdown runs, no untaken gift may show as claimable; this flag is
                // changed on the gift definition itself.
                if (dailyRewards.LeftTime > 0 && !item.IsTaken && item.CanTake)
                {
                    item.CanTake = false;
                }
                
                var dailyView = rewardsQueue.Dequeue();
                dailyView.DailyRevard = item;
            }
        }
        
        private void StartTimerIfNeeded(DailyRewardsDef dailyRewards)
        {
            if (dailyRewards.LeftTime > 0)
            {
                // UpdateTimerValue formats each tick's remaining milliseconds; the subscription
                // handles completion and logs any error.
                timerBehaviour.StartTimer(dailyRewards.LeftTime, UpdateTimerValue)
                    .Subscribe(__ =>
                    {
                        DailyRewardsManager.Instance.UpdateDailyRewards();
                        // Checks that the Text still exists before writing, since this runs
                        // whenever the timer completes.
                        if (null != this.timerText)
                        {
                            this.timerText.text = "Claim your reward!".GetString().ToUpper();
                        }
                    }, ex => WxLogger.Err(ex));
            }
            else
            {
                timerText.text = "Claim your reward!".GetString().ToUpper();
            }
        }
        
        private string UpdateTimerValue(long milliseconds)
        {
            var duration = Strings.GetChestProccesingTime(milliseconds);
            var key = "Next reward in".GetString().ToUpper();
            return $"{key}: {duration}";
        }
    }
}

/*
 * Shows one quest row: progress toward the quest's goal and its reward or, once a reward is ready,
 * that reward with a "Get Reward" caption. QuestManagerBehaviour pushes data in through
 * UpdateQuests, and a click on the reward button asks the manager to claim it, but only when the
 * last data marked a reward as ready.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Quests {
    public class QuestBehaviour : MonoBehaviour {
        [SerializeField] private Image rewardImage;
        [SerializeField] private Text rewardDiscription;
        [SerializeField] private Text sliderText;
        [SerializeField] private Slider progressSlider;
        [SerializeField] private Button getRewardButton;
        [SerializeField] private GameObject enableObject;

        private bool canGetReward;

        [UsedImplicitly]
        private void Awake() {
            getRewardButton.OnClickAsObservable().Subscribe(_ => GetRevardIfPossible()).AddTo(this);
            // The slider works in a 0 to 1 range, so UpdateQuests writes ratios.
            progressSlider.maxValue = 1;
            progressSlider.minValue = 0;
        }

        public void UpdateQuests(QuestsDataDef quests) {
            // Missing quest, goal or reward data hides the whole row after logging.
            if (quests == null || quests.Quest == null || quests.Quest.Reward == null) {
                WxLogger.Err($"quest's data fail '{quests}'");
                gameObject.SetActive(false);
                return;
            }

            // A reward is ready when ActualReward is present and non-empty; this also decides
            // whether enableObject is shown.
            canGetReward = quests.ActualReward != null && quests.ActualReward.Length > 0;
            enableObject.SetActive(canGetReward);

            if (canGetReward == false) {
                var textRevard = quests.Quest.Reward.GetTextQuestRevard();
                var textImage = MenuItemStorageBehaviour.Instance.GetDailyRewardsIcon(quests.Quest.Reward.GetGiftType());

                // Progress is Count over the goal, clamped; e.g. 3 of 5 gives 0.6 and "3/5", while
                // 7 of 5 still fills the bar to 1.
                progressSlider.value = Mathf.Clamp((float)quests.Count / quests.Quest.Count, 0, 1);
                sliderText.text = $"{quests.Count}/{quests.Quest.Count}";
                rewardDiscription.text = textRevard;
                rewardImage.sprite = textImage;
            }
            else {
                var textRevard = quests.ActualReward.GetTextQuestRevard();
                var textImage = MenuItemStorageBehaviour.Instance.GetDailyRewardsIcon(quests.ActualReward.GetGiftType());

                // A ready reward shows a full bar and the reward to claim instead of the quest's
                // own reward.
                progressSlider.value = 1;
                sliderText.text = "Get Reward".GetString().ToUpper();
                rewardDiscription.text = textRevard;
                rewardImage.sprite = textImage;
            }
        }

        /// <summary>
        /// Ignored until UpdateQuests has marked a reward as ready.
        /// </summary>
        private void GetRevardIfPossible() {
            if (canGetReward) {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                QuestManagerBehaviour.Instance.GetQuestRevard();
            }
        }
    }
}

/*
 * Fills and opens the level-up reward screen. ShowRevards looks up the power level entries for the
 * new and previous level and logs the soft and hard rewards to analytics. It writes the level
 * title and one label per reward type, and hides rewards that are zero. It then plays the level-up
 * sound and finally opens the screen through the inherited navigation item.
 */
using UnityEngine;
using UnityEngine.UI;

using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Navigation;

namespace ObvaRix.Mars.Scenes.Menu.LevelUp
{
    public class LevelUpScreenBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private ReawardBehaviour rewardHard;
        [SerializeField]
        private ReawardBehaviour rewardSoft;
        [SerializeField]
        private ReawardBehaviour rewardMed;
        [SerializeField]
        private ReawardBehaviour rewardHp;

        public void ShowRevards(int newLevel)
        {
            // Levels are 1-based, so newLevel 5 reads PowerLevels[3] as the old entry and
            // PowerLevels[4] as the new one.
            var oldLevel = GetCurrentLevelUpRevards(newLevel - 1);
            var powerLevel = GetCurrentLevelUpRevards(newLevel);

            AnalyticsWrapper.LogGetSoft(powerLevel.RewardSoft, AnalyticEvents.GetSoftFromLevelUp);
            AnalyticsWrapper.LogGetHard(powerLevel.RewardHard, AnalyticEvents.GetHardFromLevelup);
            levelText.text = string.Format("Level {0}".GetString(), newLevel).ToUpper();

            rewardHard.gameObject.SetActive(powerLevel.RewardHard != 0);
            rewardHard.SetRevardText(string.Format("<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>", powerLevel.RewardHard));

            SetRevard(rewardHard, powerLevel.RewardHard, "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>");
            SetRevard(rewardSoft, powerLevel.RewardSoft, "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>");
            var rewardMedkits = powerLevel.RewardMedkit;
            SetRevard(rewardMed, rewardMedkits, "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>");
            // The HP entry shows the health gained, not the total: health 120 at the new level and
            // 100 at the old gives "+ 20 HP".
            SetRevard(rewardHp, powerLevel.Health - oldLevel.Health, "<color=\"#FFFFFF\">+</color> <color=\"#fe9f23\">{0} HP</color>");

            SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.LevelUp);

            Open();
        }

        /// <summary>
        /// Hides the widget when the value equals its type's default, so an int reward of 0
        /// disappears, and still formats the text into it.
        /// </summary>
        private static void SetRevard<T>(ReawardBehaviour revard, T value, string formatP1)
        {
            revard.gameObject.SetActive(!value.Equals(default(T)));
            revard.SetRevardText(string.Format(formatP1, value));
        }

        /// <summary>
        /// Returns null for a level below 1 or past the end of PowerLevels; level 1 maps to index
        /// 0.
        /// </summary>
        private PowerLevel GetCurrentLevelUpRevards(int level)
        {
            PowerLevel powerLevel = null;
            var index = level - 1;
            if (MetaSettings.Settings.PowerLevels.Length > index && index >= 0)
            {
                powerLevel = MetaSettings.Settings.PowerLevels[index];
            }

            return powerLevel;
        }
    }
}

/*
 * Registers OnLevelUpdate on the player's Level through the inherited Init. When the level rises
 * above the one saved in player preferences, it shows that level's rewards and saves the new
 * level, so each rise is shown once.
 */
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.LevelUp
{
    public class InitiatorLevelUpBehaviour : MetaReflectorBehaviour
    {
        [SerializeField]
        private LevelUpScreenBehaviour levelUpScreenBehaviour;
               
        public void Initialize()
        {
            Init(x => x.Level, x => x.Level, OnLevelUpdate);
        }

        private void OnLevelUpdate(int newLevel)
        {
            var previousLevel = Mars.Settings.Player.PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel;
            // A zero on either side skips everything. Stored 3 and new 4 shows rewards and stores
            // 4, while new 4 after stored 4 does nothing.
            if (newLevel != 0 && previousLevel != 0 && newLevel > previousLevel)
            {
                levelUpScreenBehaviour.ShowRevards(newLevel);
                Mars.Settings.Player.PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel = newLevel;
                Mars.Settings.Player.PlayerPreferencesManager.Instance.Save();
            }
        }
    }
}

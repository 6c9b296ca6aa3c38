/*
 * Fills the profile's level and health labels by registering each value with the inherited Init in
 * Start, together with the method that writes it into its Text.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class ProfileBehaviour : MetaReflectorBehaviour {
        [SerializeField] private Text levelText;
        [SerializeField] private Text healthText;

        private void Start() {
            Init(x => x.Level, x => x.Level, UpdatedLevel);
            Init(x => x.Health, x => x.Health, UpdatedHealth);
        }

        private void UpdatedHealth(int health) {
            healthText.text = health.ToString();
        }

        /// <summary>
        /// The format text is localized and upper-cased before the level is inserted, so the number
        /// itself stays unchanged.
        /// </summary>
        private void UpdatedLevel(int level) { 
            // The localized format string must keep a {0} slot for the level number.
            levelText.text = string.Format("Level {0}".GetString().ToUpper(), level);
        }
    }
}

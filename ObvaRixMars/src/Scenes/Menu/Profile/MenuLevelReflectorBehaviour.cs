/*
 * Writes the player's Level into a text label through Strings.GetFormatedNumber each time the Init
 * callback reports it.
 */
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class MenuLevelReflectorBehaviour : MetaReflectorBehaviour {
        [UnityEngine.SerializeField] private Text levelText;

        private void Start() {
            Init(x => x.Level, x => x.Level, UpdatedLevel); 
        }

        private void UpdatedLevel(int level) {
            levelText.text = Strings.GetFormatedNumber(level);
        }
    }
}

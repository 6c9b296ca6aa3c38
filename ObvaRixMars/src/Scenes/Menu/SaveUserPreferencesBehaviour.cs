using JetBrains.Annotations;
using ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours;

namespace ObvaRix.Mars.Scenes.Menu {
    /// <summary>
    /// Saves the player's preferences through the inherited Manager whenever the application is
    /// paused or this component is disabled.
    /// </summary>
    public class SaveUserPreferencesBehaviour : PlayerPreferencesReflectorBehaviour {
        [UsedImplicitly]
        private void OnApplicationPause(bool isPause) {
            if (isPause) {
                Manager.Save();
            }
        }

        [UsedImplicitly]
        private void OnDisable() {
            Manager.Save();
        }
    }
}

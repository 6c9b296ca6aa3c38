/*
 * Reflects the whole PlayerPreferences object, fetched from the PlayerPreferencesManager singleton
 * on each access, and gives subclasses that manager through the Manager property.
 */
namespace ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours
{
    using ObvaRix.Mars.Behaviours.Reflectors;

    public class PlayerPreferencesReflectorBehaviour : BaseDataReflectorBehaviour<PlayerPreferences>
    {
        protected override PlayerPreferences Data
        {
            get => PlayerPreferencesManager.Instance.PlayerPreferences;
        }

        protected PlayerPreferencesManager Manager
        {
            get => PlayerPreferencesManager.Instance;
        }
    }
}

/*
 * Base for reflectors of one TProperty value on PlayerPreferences, which is read from the
 * PlayerPreferencesManager singleton on every access rather than cached.
 */
namespace ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours
{
    using ObvaRix.Mars.Behaviours.Reflectors;

    public abstract class PlayerPreferencesPropertyReflectorBehaviour<TProperty> :
        BasePropertyReflectorBehaviour<PlayerPreferences, TProperty>
    {
        protected override PlayerPreferences Data => PlayerPreferencesManager.Instance.PlayerPreferences;

        protected PlayerPreferencesManager Manager => PlayerPreferencesManager.Instance;
    }
}

namespace ObvaRix.Mars.Settings.Player
{
    using System.Linq;
    using UniRx;
    using ObvaRix.Mars.Models.Meta;
    using ObvaRix.Mars.Net.Http;
    using ObvaRix.Mars.Net.Http.Requests.Players;
    using ObvaRix.Mars.Settings.Meta;
    using ObvaRix.Mars.Util;

    /// <summary>
    /// Holds the player's preferences, loaded with the profile by MetaManager, and saves them with
    /// the profile's name and skins to the server.
    /// </summary>
    public class PlayerPreferencesManager
    {
        public static PlayerPreferencesManager Instance { get; } = new PlayerPreferencesManager();

        public PlayerPreferences PlayerPreferences { get; } = new PlayerPreferences();

        /// <summary>
        /// Does nothing before the preferences were loaded, so defaults never overwrite the saved
        /// ones. The cards still marked new are saved as NewItems, which the next load marks again.
        /// </summary>
        public void Save()
        {
            if (!this.PlayerPreferences.WasLoaded)
            {
                return;
            }

            var metaData = MetaManager.Instance.MetaData;
            this.PlayerPreferences.NewItems = metaData.Cards?.Where(x => x.IsNew).Select(x => x.Item.Id).ToArray();
            var save = metaData.ToPlayerSettingsDef();
            save.Settings = this.PlayerPreferences.ToPlayerSettingsDef();
            Executor.Execute<AuthResult>(new PutPlayerRequest(save))
                .Subscribe(x => metaData.UpdateValue(x), ex => WxLogger.Err(ex));
        }
    }
}

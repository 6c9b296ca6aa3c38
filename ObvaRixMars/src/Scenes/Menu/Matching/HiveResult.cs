using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    /// <summary>
    /// A match that a search found: its hive and the settings of its mode.
    /// </summary>
    public class HiveResult
    {
        public HiveResult(Engine.Models.Hive hive, SettingsDef settings)
        {
            Hive = hive;
            Settings = settings;
        }

        public Engine.Models.Hive Hive { get; }

        public SettingsDef Settings { get; }
    }
}

using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Storage
{
    /// <summary>
    /// The running game's state in memory, handed from one scene to the next (the menu gives the
    /// match scene its Db and the local player's identity). Nothing here outlives the process.
    /// </summary>
    public class SimpleStorage
    {
        public static SimpleStorage Instance { get; } = new SimpleStorage();

        public Db Db { get; set; }

        public byte LocalIdentity { get; set; }

        public int CurrentMedkitCount { get; set; }

        public string LastReleaseNotesHash { get; set; }

        public bool AcceptNotify { get; set; }

        /// <summary>
        /// The developer settings' match search values; 0 is unset.
        /// </summary>
        public int DeveloperDummiesCount { get; set; }

        public int DeveloperMinPlayers { get; set; }

        public int DeveloperMaxPlayers { get; set; }

        public int DeveloperQueueTime { get; set; }

        public int DeveloperDropTime { get; set; }

        public int DeveloperMatchTime { get; set; }
    }
}

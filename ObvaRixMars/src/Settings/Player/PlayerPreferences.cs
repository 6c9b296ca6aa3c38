/*
 * Holds the player's preferences as properties that raise change notifications only when a value
 * actually differs. UpdateSettings loads them from a PlayerPreferencesDef, and ToPlayerSettingsDef
 * copies them back out into that persisted form. PreviousLevel reads from PrefsStorage rather than
 * from a field. The two counters also prompt an analytics user-data refresh whenever they change.
 */
namespace ObvaRix.Mars.Settings.Player
{
    using System.Collections.Generic;
    using ObvaRix.Mars.Analytics;
    using ObvaRix.Mars.Models;
    using ObvaRix.Mars.Models.Settings;
    using ObvaRix.Mars.Storage;

    public class PlayerPreferences : BaseNotifyPropertyChanged
    {
        private IEnumerable<string> slotsIds;
        private int countFinishedGame;
        private int? previousLevel;
        private int countSpawnedBoxes;

        public bool WasLoaded { get; private set; }

        public string[] NewItems { get; set; }

        public IEnumerable<string> SlotsIds
        {
            get => this.slotsIds;
            set
            {
                // Equals compares references for arrays and lists, so assigning a fresh sequence
                // with the same items still counts as a change and notifies.
                if (Equals(value, this.slotsIds))
                {
                    return;
                }

                this.slotsIds = value;
                this.OnPropertyChanged(nameof(this.SlotsIds));
            }
        }

        public int CountFinishedGame
        {
            get => this.countFinishedGame;
            set
            {
                if (value == this.countFinishedGame)
                {
                    return;
                }

                this.countFinishedGame = value;
                this.OnPropertyChanged(nameof(this.CountFinishedGame));
                // Runs only after a real change, because equal values return early above.
                AnalyticsWrapper.UpdateUserDataIfNeeded();
            }
        }

        public int PreviousLevel
        {
            get => PrefsStorage.Instance.PreviousLevel;
            set
            {
                // Compares against the cached nullable field, not the stored value the getter
                // returns; the field starts null, so the first assignment always writes through to
                // storage.
                if (value == this.previousLevel)
                {
                    return;
                }

                this.previousLevel = value;
                PrefsStorage.Instance.PreviousLevel = this.previousLevel ?? 0;
                this.OnPropertyChanged(nameof(this.PreviousLevel));
            }
        }

        public int CountSpawnedBoxes
        {
            get => this.countSpawnedBoxes;
            set
            {
                if (value == this.countSpawnedBoxes)
                {
                    return;
                }

                this.countSpawnedBoxes = value;
                this.OnPropertyChanged(nameof(this.CountSpawnedBoxes));
                AnalyticsWrapper.UpdateUserDataIfNeeded();
            }
        }

        public void UpdateSettings(PlayerPreferencesDef playerSettings)
        {
            // Set first so that handlers reacting to the property changes below already see the
            // preferences as loaded.
            this.WasLoaded = true;

            this.SlotsIds = playerSettings.SlotsIds;
            this.CountFinishedGame = playerSettings.CountFinishedGame;
            // A null level becomes 1; for example, a definition without PreviousLevel writes level
            // 1 to storage.
            this.PreviousLevel = playerSettings.PreviousLevel ?? 1;
            this.CountSpawnedBoxes = playerSettings.CountSpawnedBoxes;
        }

        public PlayerPreferencesDef ToPlayerSettingsDef()
        {
            return new PlayerPreferencesDef
            {
                SlotsIds = this.SlotsIds,
                NewItems = this.NewItems,
                CountFinishedGame = this.CountFinishedGame,
                PreviousLevel = this.PreviousLevel,
                CountSpawnedBoxes = this.CountSpawnedBoxes,
            };
        }
    }
}

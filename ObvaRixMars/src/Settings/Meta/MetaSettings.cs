/*
 * Keeps the game's meta settings in a static cache backed by PrefsStorage and refreshes them from
 * the server. InitDataAsync sends a GetPlayerConfig request carrying the stored settings hash, and
 * when the response arrives UpdateSettings writes both the new settings and the new hash to prefs.
 * Settings loads lazily from prefs on first read, and Hash reads as empty while no settings exist.
 * GetMedkitCount reads one item's count out of a player's equipment list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UniRx;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Settings.Meta
{
    public static class MetaSettings
    {
        private const string MedkitIdUnsafe = "2000";

        private static MetaSettingsDef settings;
        public static MetaSettingsDef Settings
        {
            // The first read pulls the value from prefs; the private setter writes memory and
            // prefs together so they never diverge.
            get { return settings ?? (settings = PrefsStorage.Instance.MetaSettings); }
            private set
            {
                settings = value;
                PrefsStorage.Instance.MetaSettings = value;
            }
        }

        public static IObservable<Account> InitDataAsync(Account account, bool errorWithPopup = false)
        {
            // An empty hash is sent when no settings are cached or their
            // CommonSettings.RareCardPower is zero.
            string hash = Settings != null && Settings.CommonSettings != null && Settings.CommonSettings.RareCardPower != 0 ? Hash : string.Empty;
            var request = new GetPlayerConfig(account, hash);
            // Rx Select runs lazily, so settings change only after the returned observable is
            // subscribed and the request yields a config.
            return Executor.Execute<ConfigDataDef>(request, errorWithPopup).Select(
                x =>
                {
                    UpdateSettings(x);
                    return account;
                });
        }

        private static void UpdateSettings(ConfigDataDef config)
        {
            // A null config, or one without MetaSettings, leaves both the cached settings and the
            // stored hash unchanged.
            if (config == null || config.MetaSettings == null) return;

            Settings = config.MetaSettings;
            Hash = config.Hash;
        }

        public static int GetMedkitCount(IEnumerable<PlayerEquipmentDef> equipments)
        {
            int count = 0;

            if (equipments != null)
            {
                // Only the first entry whose Id equals "2000" counts; a null list or no match
                // gives 0.
                var m = equipments.FirstOrDefault(x => MedkitIdUnsafe.Equals(x.Id));
                if (m != null)
                {
                    count = m.Count;
                }
            }

            return count;
        }

        private static string Hash
        {
            get { return Settings == null ? string.Empty : PrefsStorage.Instance.SettingsHash; }
            set { PrefsStorage.Instance.SettingsHash = value; }
        }
    }
}

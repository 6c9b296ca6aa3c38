/*
 * Keeps settings, counters and model objects across runs in Unity's PlayerPrefs, each under a key
 * equal to its property's name. Plain values are read straight from PlayerPrefs on every get.
 * Objects are parsed from JSON once and then held in a per-instance cache, so later gets return
 * the cached instance. Every setter writes its value and then calls PlayerPrefs.Save, so the
 * change reaches storage at once. The constructor is private, so Instance is the only object, and
 * creating it adds one to the stored session count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Scenes.SharedElements;

namespace ObvaRix.Mars.Storage
{
    /// <summary>
    /// The values that outlive the process, kept in PlayerPrefs (objects as JSON). An object read
    /// from here is the same instance until it is set again, so changes made to it are seen by the
    /// next reader and kept by the next set.
    /// </summary>
    public class PrefsStorage
    {
        /// <summary>
        /// Caches parsed objects by key, including null for a key with no stored JSON, so a missing
        /// key is not read from PlayerPrefs again. Holding the instance here is what lets later
        /// readers see changes made to it.
        /// </summary>
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        private PrefsStorage()
        {
            // Each start of the game is a new session.
            NextSession();
        }

        public static PrefsStorage Instance { get; } = new PrefsStorage();

        /// <summary>
        /// A key that was never written reads 0, so the first run's constructor moves the count
        /// from 0 to 1.
        /// </summary>
        public int SessionNumber => PlayerPrefs.GetInt(nameof(SessionNumber));

        public void NextSession()
        {
            SetInt(nameof(SessionNumber), SessionNumber + 1);
        }

        public Account Account
        {
            get => GetObject<Account>(nameof(Account));
            set => SetObject(nameof(Account), value);
        }

        public SingleEvents SendedSingleEvents
        {
            // When nothing is stored, the new SingleEvents is neither cached nor saved. Each get
            // returns a different empty object until one is assigned through the setter, so
            // changes made to it are lost unless it is set back.
            get => GetObject<SingleEvents>(nameof(SendedSingleEvents)) ?? new SingleEvents();
            set => SetObject(nameof(SendedSingleEvents), value);
        }

        public FriendStatus FriendStatus
        {
            get => GetObject<FriendStatus>(nameof(FriendStatus));
            set => SetObject(nameof(FriendStatus), value);
        }

        public NotificationsBehaviour.NotificationsState NotifyState
        {
            get
            {
                var state = GetObject<NotificationsBehaviour.NotificationsState>(nameof(NotifyState));
                if (state == null)
                {
                    // Unlike SendedSingleEvents, the new state goes into the cache so the same
                    // instance is returned for the rest of the process. It is only written to
                    // PlayerPrefs when the setter is called.
                    objects[nameof(NotifyState)] = state = new NotificationsBehaviour.NotificationsState();
                }

                return state;
            }
            set => SetObject(nameof(NotifyState), value);
        }

        public MetaSettingsDef MetaSettings
        {
            get => GetObject<MetaSettingsDef>(nameof(MetaSettings));
            set => SetObject(nameof(MetaSettings), value);
        }

        public string SettingsHash
        {
            // Reads an empty string when the key is absent.
            get => PlayerPrefs.GetString(nameof(SettingsHash), string.Empty);
            set => SetString(nameof(SettingsHash), value);
        }

        public int AdCountStartedWatching
        {
            get => PlayerPrefs.GetInt(nameof(AdCountStartedWatching));
            set => SetInt(nameof(AdCountStartedWatching), value);
        }

        public int AdCountViewed
        {
            get => PlayerPrefs.GetInt(nameof(AdCountViewed));
            set => SetInt(nameof(AdCountViewed), value);
        }

        public float SensitivityJoystick
        {
            // Reads 7.5 until a value is set.
            get => PlayerPrefs.GetFloat(nameof(SensitivityJoystick), 7.5f);
            set
            {
                PlayerPrefs.SetFloat(nameof(SensitivityJoystick), value);
                PlayerPrefs.Save();
            }
        }

        public bool FixedJoystick
        {
            get => GetBool(nameof(FixedJoystick), false);
            set => SetBool(nameof(FixedJoystick), value);
        }

        public int CountGameSave
        {
            get => PlayerPrefs.GetInt(nameof(CountGameSave));
            set => SetInt(nameof(CountGameSave), value);
        }

        public bool SelectTutorialComplete
        {
            get => GetBool(nameof(SelectTutorialComplete), false);
            set => SetBool(nameof(SelectTutorialComplete), value);
        }

        public bool AutoSearchGame
        {
            get => GetBool(nameof(AutoSearchGame), false);
            set => SetBool(nameof(AutoSearchGame), value);
        }

        public int CountGoodGame
        {
            get => PlayerPrefs.GetInt(nameof(CountGoodGame));
            set => SetInt(nameof(CountGoodGame), value);
        }

        public float LastAwerageFps
        {
            get => PlayerPrefs.GetFloat(nameof(LastAwerageFps));
            set
            {
                PlayerPrefs.SetFloat(nameof(LastAwerageFps), value);
                PlayerPrefs.Save();
            }
        }

        public DateTime TimeLastFreeChest
        {
            // The value is kept as a tick count. An absent or unparsable value reads
            // DateTime.MinValue. The DateTime is rebuilt from ticks alone, so its Kind comes back
            // Unspecified.
            get => long.TryParse(PlayerPrefs.GetString(nameof(TimeLastFreeChest)), out var ticks) ? new DateTime(ticks) : DateTime.MinValue;
            // The invariant culture keeps the digits parseable by long.TryParse on any device
            // culture.
            set => SetString(nameof(TimeLastFreeChest), value.Ticks.ToString(CultureInfo.InvariantCulture));
        }

        public bool DebugDaily
        {
            get => GetBool(nameof(DebugDaily), false);
            set => SetBool(nameof(DebugDaily), value);
        }

        public int LastHintIndex
        {
            get => PlayerPrefs.GetInt(nameof(LastHintIndex));
            set => SetInt(nameof(LastHintIndex), value);
        }

        /// <summary>
        /// Counts today's showings only: a count kept on an earlier day reads 0.
        /// </summary>
        public int CountShowTakeMoreDrawingsToday
        {
            // The day stamp sits under the name plus "Day". For example, a count of 3 written on
            // an earlier day reads 0 today, while the stored 3 stays until the next set.
            get => PlayerPrefs.GetString(nameof(CountShowTakeMoreDrawingsToday) + "Day") == Today
                ? PlayerPrefs.GetInt(nameof(CountShowTakeMoreDrawingsToday))
                : 0;
            set
            {
                // This stamp is not saved by itself; the SetInt just after it calls Save, which
                // stores both keys together.
                PlayerPrefs.SetString(nameof(CountShowTakeMoreDrawingsToday) + "Day", Today);
                SetInt(nameof(CountShowTakeMoreDrawingsToday), value);
            }
        }

        public bool DidShowTutorial
        {
            get => GetBool(nameof(DidShowTutorial), false);
            set => SetBool(nameof(DidShowTutorial), value);
        }

        public bool EffectsEnabled
        {
            // Defaults to true, so effects and sound start on in a fresh install.
            get => GetBool(nameof(EffectsEnabled), true);
            set => SetBool(nameof(EffectsEnabled), value);
        }

        public bool SoundEnabled
        {
            get => GetBool(nameof(SoundEnabled), true);
            set => SetBool(nameof(SoundEnabled), value);
        }

        public bool DidShowStarterPack
        {
            get => GetBool(nameof(DidShowStarterPack), false);
            set => SetBool(nameof(DidShowStarterPack), value);
        }

        public int PreviousLevel
        {
            get => PlayerPrefs.GetInt(nameof(PreviousLevel));
            set => SetInt(nameof(PreviousLevel), value);
        }

        /// <summary>
        /// The device's local calendar day. With the invariant culture, the stamp's text does not
        /// depend on the device's culture.
        /// </summary>
        private static string Today => DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The constraint limits this to the models that Json reads.
        /// </summary>
        private T GetObject<T>(string key) where T : class, IJsonSerializable
        {
            if (!objects.TryGetValue(key, out var value))
            {
                // With null as the fallback, a missing key and an empty string both give a null
                // object. The null is cached like a parsed one.
                var json = PlayerPrefs.GetString(key, null);
                value = string.IsNullOrEmpty(json) ? null : Json.FromJson<T>(json);
                objects[key] = value;
            }

            // A key is read with one type here. Reading a cached key as a different type would
            // throw InvalidCastException.
            return (T) value;
        }

        private void SetObject<T>(string key, T value) where T : class, IJsonSerializable
        {
            // The cache is replaced before the write, so the next get returns this exact instance.
            // A null value deletes the key, so a later run reads null.
            objects[key] = value;
            if (value == null)
            {
                PlayerPrefs.DeleteKey(key);
            }
            else
            {
                PlayerPrefs.SetString(key, Json.AsJsonString(value));
            }

            PlayerPrefs.Save();
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            // Bools are kept as ints, and any nonzero value reads true. The default maps to 1 or
            // 0.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        private static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        private static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }

        private static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }
}

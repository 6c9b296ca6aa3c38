/*
 * Runs a hidden developer panel for matchmaking test values stored in SimpleStorage, plus server
 * choice and a daily-rewards debug flag. Awake first fills any zero stored values with defaults,
 * builds the server dropdowns and wires the buttons. The open button must be tapped several times
 * before the panel appears, loaded with the stored values. The close button parses the text fields
 * back into storage, using a default for each empty field, and then hides the panel.
 * currentClickCount is the only state kept between taps.
 */
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    public class DeveloperSettingsBehaviour : MonoBehaviour
    {
        /// <summary>
        /// DefaultOpenCount is the tap threshold for the open button and is never stored. The other
        /// defaults fill both zero values in storage and empty input fields when the panel closes.
        /// </summary>
        private const int DefaultOpenCount = 8, DefaultMinPlayers = 4, DefaultMaxPlayers = 16, DefaultQueueTime = 8000,
            DefaultMatchTime = 4000, DefaultDropTime = 64000;

        [SerializeField] private GameObject layout;
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        
        [SerializeField] private InputField dummiesInput;
        [SerializeField] private InputField minPlayersInput;
        [SerializeField] private InputField maxPlayersInput;
        [SerializeField] private InputField queueTimeInput;
        [SerializeField] private InputField matchTimeInput;
        [SerializeField] private InputField dropTimeInput;

        [SerializeField] private Dropdown metaServerDropdown;
        [SerializeField] private Dropdown realtimeServerDropdown;

        [SerializeField] private Toggle testDaylyRevardsToggle;

        /// <summary>
        /// Counts taps on the open button and goes back to zero when the panel opens.
        /// </summary>
        private int currentClickCount;

        [UsedImplicitly]
        private void Awake()
        {
            // SetDefaults runs first so the stored values are already filled when the panel is
            // first opened.
            SetDefaults();
            RenderServers();
            
            openButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // Taps only raise the counter while it is at most 8. Taps 1 to 9 raise it from
                    // 0 to 9. On tap 10 it reads 9, which fails this test, so the panel opens and
                    // the counter resets.
                    if (currentClickCount <= DefaultOpenCount)
                    {
                        currentClickCount++;
                        return;
                    }

                    currentClickCount = 0;
                    // The fields are refilled from storage on every open, so edits that were never
                    // saved do not appear again.
                    var simpleStorage = SimpleStorage.Instance;
                    dummiesInput.text = simpleStorage.DeveloperDummiesCount.ToString();
                    minPlayersInput.text = simpleStorage.DeveloperMinPlayers.ToString();
                    maxPlayersInput.text = simpleStorage.DeveloperMaxPlayers.ToString();
                    queueTimeInput.text = simpleStorage.DeveloperQueueTime.ToString();
                    dropTimeInput.text = simpleStorage.DeveloperDropTime.ToString();
                    matchTimeInput.text = simpleStorage.DeveloperMatchTime.ToString();
                    
                    GameObjects.Active(layout);
                });

            closeButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    var simpleStorage = SimpleStorage.Instance;
                    var dummiesText = dummiesInput.text;
                    var minText = minPlayersInput.text;
                    var maxText = maxPlayersInput.text;
                    var queueTimeText = queueTimeInput.text;
                    var matchTimeText = matchTimeInput.text;
                    var dropTimeText = dropTimeInput.text;
                    // Each empty field falls back to its default, and the dummies count falls back
                    // to 0. Any other text goes through int.Parse, which throws on text that is
                    // not a number. The fields after that one then stay unsaved and the panel
                    // stays open.
                    simpleStorage.DeveloperDummiesCount = string.IsNullOrEmpty(dummiesText)
                        ? 0
                        : int.Parse(dummiesText);
                    simpleStorage.DeveloperMinPlayers = string.IsNullOrEmpty(minText)
                        ? DefaultMinPlayers
                        : int.Parse(minText);
                    simpleStorage.DeveloperMaxPlayers = string.IsNullOrEmpty(maxText)
                        ? DefaultMaxPlayers
                        : int.Parse(maxText);
                    simpleStorage.DeveloperQueueTime = string.IsNullOrEmpty(queueTimeText)
                        ? DefaultQueueTime
                        : int.Parse(queueTimeText);
                    simpleStorage.DeveloperDropTime = string.IsNullOrEmpty(dropTimeText)
                        ? DefaultDropTime
                        : int.Parse(dropTimeText);
                    simpleStorage.DeveloperMatchTime = string.IsNullOrEmpty(matchTimeText)
                        ? DefaultMatchTime
                        : int.Parse(matchTimeText);
                    
                    GameObjects.NotActive(layout);
                });
            
            // The toggle is set from PrefsStorage before the subscription exists, so setting it
            // here writes nothing back.
            testDaylyRevardsToggle.isOn = PrefsStorage.Instance.DebugDaily;
            testDaylyRevardsToggle.OnValueChangedAsObservable().Subscribe(UpdateDebugDaily);
        }

        private void UpdateDebugDaily(bool isOn)
        {
            PrefsStorage.Instance.DebugDaily = isOn;
        }

        private void RenderServers()
        {
            var servers = Servers.Instance;
            // Servers fills both dropdowns before the listeners are added, so filling them does
            // not call Setup.
            servers.Render(metaServerDropdown, realtimeServerDropdown);
            metaServerDropdown.onValueChanged.AddListener(selected =>
            {
                // A change to the meta dropdown calls Setup with the meta choice only.
                servers.Setup(metaServerDropdown.GetSelected());
            });
            realtimeServerDropdown.onValueChanged.AddListener(selected =>
            {
                // A change to the realtime dropdown calls Setup with the current meta choice and
                // the new realtime choice together.
                servers.Setup(metaServerDropdown.GetSelected(), realtimeServerDropdown.GetSelected());
            });
            WxLogger.Info(servers);
        }

        /// <summary>
        /// Zero is treated as unset. For example, a stored min-players value of 0 becomes 4 here,
        /// while a stored value of 6 is kept. The dummies count is not touched, because 0 is its
        /// own default.
        /// </summary>
        private static void SetDefaults()
        {
            var storage = SimpleStorage.Instance;
            if (storage.DeveloperMinPlayers == 0)
            {
                storage.DeveloperMinPlayers = DefaultMinPlayers;
            }
            if (storage.DeveloperMaxPlayers == 0)
            {
                storage.DeveloperMaxPlayers = DefaultMaxPlayers;
            }
            if (storage.DeveloperQueueTime == 0)
            {
                storage.DeveloperQueueTime = DefaultQueueTime;
            }
            if (storage.DeveloperMatchTime == 0)
            {
                storage.DeveloperMatchTime = DefaultMatchTime;
            }
            if (storage.DeveloperDropTime == 0)
            {
                storage.DeveloperDropTime = DefaultDropTime;
            }
        }
    }
}

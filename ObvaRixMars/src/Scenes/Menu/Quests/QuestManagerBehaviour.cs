/*
 * Singleton that loads the player's quests, hands them to QuestBehaviour and claims quest rewards.
 * workingDisposable holds the running request and serves as the busy flag. Init drops any running
 * request and starts a new load. A claim only starts while nothing is running, and when it
 * completes it calls Init to reload the quests.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Quests;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Util._;

namespace ObvaRix.Mars.Scenes.Menu.Quests {
    public class QuestManagerBehaviour : MonoBehaviour {
        public static QuestManagerBehaviour Instance { get; private set; }
        [SerializeField] private QuestBehaviour questBehaviour;

        private IDisposable workingDisposable;

        private void Awake() {
            // The last instance to wake becomes Instance.
            Instance = this;
        }

        private void Start() {
            Init();
        }

        public void Init() {
            // Disposes any request still running, including a claim, before loading again.
            ClearDisposible();
            workingDisposable = Executor.Execute(new GetQuestsRequest()).Subscribe(UpdateQuests, ex => { WxLogger.Err(ex); ClearDisposible(); }, ClearDisposible)
                .AddTo(this);
        }

        private void UpdateQuests(QuestsDataDef quests) {
            if (questBehaviour != null)
                questBehaviour.UpdateQuests(quests);
        }

        public void GetQuestRevard() {
            // A second claim while a load or claim is running is ignored.
            if (workingDisposable == null) {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                workingDisposable = Executor.Execute(new GetQuestRevard())
                    .Subscribe(x => {
                            MetaManager.Instance.MetaData.UpdateValue(x);
                            AnalyticsWrapper.LogGetRewardFromQuest(x);
                        },
                        ex => { WxLogger.Err(ex); ClearDisposible(); },
                        Init).AddTo(this);
            }
        }

        private void ClearDisposible() {
            workingDisposable.DisposeSafe();
            workingDisposable = null;
        }
    }
}

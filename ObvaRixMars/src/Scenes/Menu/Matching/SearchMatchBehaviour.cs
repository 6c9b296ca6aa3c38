/*
 * Starts matchmaking from the menu. A Play press can first show a take-more-drawings popup, then
 * the tutorial if it hasn't run, then the mode handling: Solo searches at once, while coop asks
 * whether to play with a random partner or open the friends panel. Searches go through
 * SearchMatchManager inside a process view that feeds FindGameViewBehaviour its wait estimate. A
 * result stores the hive in SimpleStorage and loads the Hive scene, and errors restart the friend
 * monitor and may show a retry popup that reruns Play. Each search entry returns early unless the
 * manager's state is None.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    public class SearchMatchBehaviour : MonoBehaviour
    {
        [SerializeField] private Button
            playGameButton;

        [SerializeField] private MatchButtonModeBehaviour modeBehaviour;
        [SerializeField] private UiNavogationItemBehaviour slotsPanelItem;
        public static SearchMatchBehaviour Instance { get; private set; }

        [SerializeField] private SelectCoopModeBehaviour coopModeSelector;

        private IDisposable searchingDisposable;

        /// <summary>
        /// Kept in step with modeBehaviour, and Play reads whatever value it has at the moment of
        /// the press.
        /// </summary>
        private MatchMode matchMode = MatchMode.Solo;

        private void Awake()
        {
            Instance = this;

            playGameButton.OnClickAsObservable().Subscribe(_ => Play()).AddTo(this);

            modeBehaviour.UpdatedState.Subscribe(mode => matchMode = mode).AddTo(this);

            // When the search returns to None, the search subscription is released and the process
            // view hidden.
            SearchMatchManager.Instance.SearchingStateObservable.Subscribe(UpdateStateSearching).AddTo(this);
        }

        private void Start()
        {
            // A one-shot flag, cleared after use so the next scene start doesn't search again by
            // itself.
            if (PrefsStorage.Instance.AutoSearchGame)
            {
                Play();
                PrefsStorage.Instance.AutoSearchGame = false;
            }
        }
        
        private void Play()
        {
            var searchingState = SearchMatchManager.Instance;
            // A press during an active search is ignored.
            if (searchingState.SearchingState != SearchMatchManager.SearchState.None) 
                return;
            
            var takeMoreDrawingsToday = PrefsStorage.Instance.CountShowTakeMoreDrawingsToday;
            var noHaveSelectedWeapons = PlayerPreferencesManager.Instance.PlayerPreferences.SlotsIds.Any(x => x == null);
            var allCardsCount = MetaManager.Instance.MetaData.Cards.Count();

            // The popup needs at least 4 cards owned, at least one empty slot and fewer than 3
            // earlier showings; e.g. with the counter at 2 it shows once more and the counter
            // becomes 3, after which presses go straight on.
            if (allCardsCount >= 4 && noHaveSelectedWeapons && takeMoreDrawingsToday < 3)
            {
                PrefsStorage.Instance.CountShowTakeMoreDrawingsToday += 1;
                
                // The "Yes" label opens the slots panel without searching, and the other callback
                // goes on to the tutorial and search.
                RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu,
                    popup =>
                    {
                        popup.BodyText = "You took less than 4 drawings into battle. Do you want to take more drawings?"._();
                        popup.TitleText = "Take more drawings?"._().ToUpper();
                        popup.InitButtons(new[] { "Yes"._().ToUpper(), "No"._().ToUpper() });
                    }
                    , "Yes"._().ToUpper(), () =>
                    {
                        slotsPanelItem.Open();
                    }, () => TryShowTutorial(matchMode));
            }
            else
            {
                TryShowTutorial(matchMode);
            }
        }
        
        /// <summary>
        /// Only the None state is handled here, and other states are left to the process view.
        /// </summary>
        private void UpdateStateSearching(SearchMatchManager.SearchState searchState)
        {
            if (searchState == SearchMatchManager.SearchState.None)
            {
                searchingDisposable.DisposeSafe();
                searchingDisposable = null;
                SharedUiPresenterBehaviour.HideProcess(WxScene.Menu, true);
            }
        }

        /// <summary>
        /// Joins a coop search by match id; the friend monitor loop is stopped before the state
        /// guard is checked.
        /// </summary>
        public void SearchCoopMatch(string idMatch)
        {
            FriendMonitorBehaviour.Instance.StopLoop();
            var searchingState = SearchMatchManager.Instance;
            if (searchingState.SearchingState != SearchMatchManager.SearchState.None)
                return;

            searchingDisposable = searchingState.WaitSearchingMatch(idMatch)
                .AsProcessView(WxScene.Menu, x => ShowProcessingViewWithMessage(x, MatchMode.Duo))
                .Subscribe(hiveResult => LoadHive(hiveResult.Hive, hiveResult.Settings),
                    HandlingSearchError);
        }

        /// <summary>
        /// Starts a party search, and completedAction runs when the search stream completes.
        /// </summary>
        public void SearchCoopMatch(PartyInvite party, Action completedAction)
        {
            FriendMonitorBehaviour.Instance.StopLoop();
            var searchingState = SearchMatchManager.Instance;
            if (searchingState.SearchingState != SearchMatchManager.SearchState.None)
                return;

            searchingDisposable = searchingState.FindMach(party)
                .AsProcessView(WxScene.Menu, x => ShowProcessingViewWithMessage(x, MatchMode.Duo))
                .Subscribe(hiveResult => LoadHive(hiveResult.Hive, hiveResult.Settings), HandlingSearchError, completedAction);
        }

        /// <summary>
        /// On first use the mode check waits until the tutorial emits, and then the shown flag is
        /// set.
        /// </summary>
        private void TryShowTutorial(MatchMode mode)
        {
            if (!PrefsStorage.Instance.DidShowTutorial)
            {
                RootMenuNavigationBehaviour.Instance.TutorialBehaviour.ShowTutorial().Subscribe(_ =>
                {
                    CheckMode(mode);
                    PrefsStorage.Instance.DidShowTutorial = true;
                });
            }
            else
            {
                CheckMode(mode);
            }
        }

        /// <summary>
        /// For coop, the selector gives a nullable bool: true starts a random search, false opens
        /// the friends panel and null does nothing.
        /// </summary>
        private void CheckMode(MatchMode mode)
        {
            if (mode == MatchMode.Solo)
            {
                SearchMatch(mode);
            }
            else
            {
                coopModeSelector.StartGameWithOutFriend().Subscribe(isRandom =>
                {
                    if (isRandom != null)
                    {
                        if ((bool)isRandom)
                            SearchMatch(mode);
                        else
                            RootMenuNavigationBehaviour.Instance.FriendsItem.Open();
                    }
                });
            }
        }        

        /// <summary>
        /// Stops the friend monitor, then starts the search unless one is already running, keeping
        /// the subscription so a return to None can release it.
        /// </summary>
        private void SearchMatch(MatchMode mode)
        {
            FriendMonitorBehaviour.Instance.StopLoop();
            var searchingState = SearchMatchManager.Instance;
            if (searchingState.SearchingState != SearchMatchManager.SearchState.None)
                return;

            searchingDisposable = searchingState.FindMach(mode)
                .AsProcessView(WxScene.Menu, x => ShowProcessingViewWithMessage(x, mode))
                .Subscribe(hiveResult => LoadHive(hiveResult.Hive, hiveResult.Settings),
                    HandlingSearchError);
        }

        /// <summary>
        /// Finds the local player's actor by account id, stores a new Db and that identity in
        /// SimpleStorage, then loads the Hive scene, synchronously on legacy devices.
        /// </summary>
        private void LoadHive(Engine.Models.Hive hive, SettingsDef settingsDef)
        {
            string playerId = AuthorizationManager.Instance.CurrentAccount.Id;
            SimpleStorage storage = SimpleStorage.Instance;
            HiveActor hiveActor = hive.Actors.First(a => a.Id == playerId);

            storage.Db = new Engine.Models.World.Hive.Db(hive, settingsDef);
            storage.LocalIdentity = hiveActor.Identity;

            // The JSON dumps of hive and settings run inside WxDebug.Apply.
            WxDebug.Apply(() =>
            {
                WxLogger.Info($"hive: {hive.AsJsonStringUnsafe()}");
                WxLogger.Info($"settings: {settingsDef.AsJsonStringUnsafe()}");
            });

            WxScene scene = WxScene.Hive;
            AnalyticsWrapper.LogStartLoading();

            if (RichUnity.IsLegacyDevice())
            {
                NavigationManager.Instance.LoadSceneSync(scene);
            }
            else
            {
                NavigationManager.Instance.LoadScene(scene);
            }
        }

        /// <summary>
        /// The search stopped the friend monitor, so it restarts here. Cancellation is silent,
        /// MatchCantFoundException shows a retry popup, and no other exception type gets a popup
        /// here.
        /// </summary>
        private void HandlingSearchError(Exception ex)
        {
            FriendMonitorBehaviour.Instance.StartLoop();
            AnalyticsWrapper.LogErrorQueue();
            switch (ex)
            {
                case CanceledSearchingMatchException _:
                    {
                        break;
                    }
                case MatchCantFoundException _:
                    {
                        var title = "Blahhhh"._();
                        var text = "The servers are overloaded"._();

                        ShowErrorPopup(new Exception(text), text, title);

                        break;
                    }
            }
        }

        private void ShowProcessingViewWithMessage(GameObject processingView, MatchMode mMode)
        {
            // With no view or no FindGameViewBehaviour on it, no estimate is shown.
            var findGameView = processingView != null ? processingView.GetComponent<FindGameViewBehaviour>() : null;

            if (findGameView != null && MatchSettingsManagerBehaviour.Instance != null)
            {
                MatchSettingsManagerBehaviour.Instance.GetSettings()
                    .Subscribe(settings =>
                    {
                        var value = settings.GetSettings(mMode);
                        // long.MaxValue is the timer length, and the formatter turns the remaining
                        // value into elapsed time against that same maximum.
                        findGameView.ShowApproximate(value.SearchTime, long.MaxValue,
                            timeLeft => GetFormatWaitTime(timeLeft, long.MaxValue));
                    }).AddTo(this);
            }
        }

        /// <summary>
        /// Elapsed is allTime minus timeLeft; e.g. a timeLeft 5000 below long.MaxValue formats an
        /// elapsed value of 5000.
        /// </summary>
        private static string GetFormatWaitTime(long timeLeft, long allTime) => $"{"Waiting for other players"._().ToUpper()}: {Strings.GetEstimateTime(allTime - timeLeft)}";

        private void ShowErrorPopup(Exception ex, string message = null, string title = null)
        {
            // Item1 is the default title and Item2 the default body, and the message and title
            // arguments override them.
            var popStrings = ex.GetTextForPopup(null);
            AnalyticsWrapper.LogError(message ?? popStrings.Item2);
            new RxSharedUIPresenter.MakeSurePopupObservable(WxScene.Menu,
                popup =>
                {
                    popup.BodyText = message ?? popStrings.Item2;
                    popup.TitleText = (title ?? popStrings.Item1).ToUpper();
                    popup.InitButtons(new PopupButtonsBehaviour.ButtonConfig("Try again"._().ToUpper(),
                        PopupButtonBehaviour.ButtonTypeStyle.Yellow));
                    popup.CloseOnAnyButton = true;
                }, "Try again"._().ToUpper()).Subscribe(retry =>
                    {
                        // A retry reruns the whole Play flow, including the drawings popup and
                        // tutorial checks.
                        if (retry)
                        {
                            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                            Play();
                        }
                    });
        }
    }
}

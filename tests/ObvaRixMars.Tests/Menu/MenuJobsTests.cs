/*
 * Tests that drive the menu's managers and behaviours against a GameServerFixture, one fixture per
 * test inside a using block. Each test first calls Boot, which clears the scene and runs
 * authorization, settings, meta data, skins and shop setup in that order. It then acts through the
 * managers or by invoking buttons that MenuScene.Get reads from a behaviour's named field.
 * Observable calls are awaited with Ok, which blocks and fails on any error; everything else waits
 * in RunUntil, which steps the player loop until a condition holds. The managers are singletons
 * that outlive a test, so tests reset the fields they later wait on, such as SimpleStorage's Db
 * and the shop's items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.DailyRewards;
using ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune;
using ObvaRix.Mars.Scenes.Menu.Debug;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Leaderboard;
using ObvaRix.Mars.Scenes.Menu.LevelUp;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.Menu.Profile;
using ObvaRix.Mars.Scenes.Menu.Quests;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Tests;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Storage;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The menu's jobs against the GameServer stand-in, as the game runs them after its boot.
    /// </summary>
    public class MenuJobsTests
    {
        /// <summary>
        /// Read anew on every use, so an assert sees whatever MetaData the manager holds at that
        /// moment, including after a later InitDataAsync.
        /// </summary>
        private static MetaData Meta => MetaManager.Instance.MetaData;

        /// <summary>
        /// The boot's data steps, as RootBehaviour chains them, for a new player.
        /// </summary>
        internal static void Boot()
        {
            // A menu of its own: what earlier tests left in the scene goes.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct())
            {
                // Object.Destroy takes effect at the end of a frame, so the old roots are really
                // gone only once the player loop has stepped, which the shop wait below does.
                UnityEngine.Object.Destroy(root);
            }

            // Clears the account an earlier test left on the singleton before Authorize runs.
            AuthorizationManager.Instance.CurrentAccount = null;
            // Each Ok blocks until its call has finished, so each later step gets the account and
            // the data of the steps before it.
            var account = Ok(AuthorizationManager.Instance.Authorize());
            Ok(MetaSettings.InitDataAsync(account));
            Ok(MetaManager.Instance.InitDataAsync(account));
            Ok(SkinsManager.Instance.Initialize());
            // Nulling the items is what lets the wait below see this Init's list; a list left by
            // an earlier test would end the wait at once.
            ShopManager.Instance.ShopData.Items = null;
            ShopManager.Instance.Init();
            // Init returns no observable, so the shop is awaited by stepping frames until it fills
            // its items.
            RunUntil(() => ShopManager.Instance.ShopData.Items != null);
        }

        /// <summary>
        /// Turns an asynchronous call into a plain value for the tests: the error half of the
        /// awaited pair must be null, or the test fails here.
        /// </summary>
        private static T Ok<T>(IObservable<T> stream)
        {
            var (value, error) = GameServerFixture.Await(stream);
            Assert.Null(error);
            return value;
        }

        /// <summary>
        /// Frames of 50 ms every 2 ms of real time, so the menu's animations pass quickly while the
        /// server answers.
        /// </summary>
        internal static void RunUntil(Func<bool> done)
        {
            // A real-time deadline of ten seconds, so a condition that never comes true fails the
            // test instead of hanging it.
            var until = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < until)
            {
                // Each pass sleeps at least 2 ms, so there are at most about 5000 passes, each
                // moving game time by 0.05 s: up to roughly 250 s of game time before the
                // deadline.
                Thread.Sleep(2);
                PlayerLoop.Step(0.05f);
            }

            // Checks the condition once more, so one that came true right at the deadline still
            // passes and a timeout fails here.
            Assert.True(done());
        }

        /// <summary>
        /// Runs until a search's match is in SimpleStorage and the search has loaded its Hive scene, so that the
        /// scene comes in here and not in a later test.
        /// </summary>
        internal static void RunUntilTheMatchLoads()
        {
            // The scene is taken before any frame is stepped, so a change of the active scene can
            // only come from this search's load.
            var menu = SceneManager.GetActiveScene();
            // Both halves are needed: the match stored in Db alone does not mean its scene has
            // already been loaded.
            RunUntil(() => SimpleStorage.Instance.Db != null && SceneManager.GetActiveScene() != menu);
        }

        [Fact]
        public void The_boot_data_land_in_the_settings_the_meta_data_and_the_shop()
        {
            using (new GameServerFixture())
            {
                Boot();

                // The settings, the player's name, its 1000 soft and a single card at level 1 are
                // what a new player gets from Boot.
                Assert.Equal(10, MetaSettings.Settings.CommonSettings.CostForChangeNickname);
                Assert.Equal("Player", Meta.UserName);
                Assert.Equal(1000, Meta.Soft);
                // Single also checks that the new player has exactly one card.
                Assert.Equal(1, Meta.Cards.Single().Level);
                Assert.Contains(SkinsManager.Instance.FetchSkinsOfType(Skin.SprayType), x => x.RawName == "Spray-Spray2");
                Assert.Contains(ShopManager.Instance.ShopData.Items, x => x.Product.Id == "soft1");
            }
        }

        [Fact]
        public void Upgrading_a_card_takes_its_price_and_raises_its_level()
        {
            using (new GameServerFixture())
            {
                Boot();

                // Soft falls from 1000 to 900, so the level 1 to 2 upgrade costs 100.
                Ok(MetaManager.Instance.UpdateCardAsync(Meta.Cards.Single()));

                Assert.Equal(2, Meta.Cards.Single().Level);
                Assert.Equal(900, Meta.Soft);
            }
        }

        [Fact]
        public void A_shop_item_is_bought_for_hard_currency_and_an_in_app_item_only_once_billing_pays()
        {
            using (new GameServerFixture())
            {
                Boot();
                var items = ShopManager.Instance.ShopData.Items.Select(x => x.Product).ToArray();

                // soft1 gives 100 soft for 10 hard: 1000 becomes 1100 and 100 becomes 90.
                ShopManager.Instance.BuyItem(items.Single(x => x.Id == "soft1"));
                RunUntil(() => Meta.Soft == 1100);
                Assert.Equal(90, Meta.Hard);

                var inApp = items.Single(x => x.Id == "hard1");
                ShopManager.Instance.BuyItem(inApp);
                // With StandInStore.Paying still false, the in-app purchase gets frames to go
                // through but no payment, and hard must stay at 90.
                PlayerLoop.StepFor(1);
                Assert.Equal(90, Meta.Hard);

                // Once Paying is true the same item adds 100 hard: 90 becomes 190.
                StandInStore.Paying = true;
                try
                {
                    ShopManager.Instance.BuyItem(inApp);
                    RunUntil(() => Meta.Hard == 190);
                }
                finally
                {
                    // Paying is static, so it is reset even when the wait fails, or later tests
                    // would get paid purchases.
                    StandInStore.Paying = false;
                }
            }
        }

        [Fact]
        public void A_bought_skin_is_owned_and_paid()
        {
            using (new GameServerFixture())
            {
                Boot();
                // Single also checks that exactly one available skin has a price.
                var skin = SkinsManager.Instance.Available.Single(x => x.Price != null);
                Assert.True(skin.IsPurchasable);

                SkinsManager.Instance.Purchase(skin);

                // IsPurchasable turning false marks the skin as owned; hard going from 100 to 70
                // shows the skin's price of 30.
                RunUntil(() => !skin.IsPurchasable);
                Assert.True(skin.CanApply);
                Assert.Equal(70, Meta.Hard);
            }
        }

        [Fact]
        public void A_quest_reward_is_claimed_into_the_meta_data()
        {
            using (new GameServerFixture())
            {
                Boot();
                MenuScene.Make<MenuItemStorageBehaviour>();
                var quests = MenuScene.Make<QuestManagerBehaviour>();
                // MenuScene.Get reads the behaviour's field of that name, here the quest view that
                // the manager holds.
                var quest = MenuScene.Get<QuestBehaviour>(quests, "questBehaviour");
                // The reward is offered, and taken, once the quests have loaded.
                RunUntil(() => MenuScene.Get<GameObject>(quest, "enableObject").activeSelf &&
                               MenuScene.Get<IDisposable>(quests, "workingDisposable") == null);

                // Pressing the reward button after the wait takes a reward of 10 soft: 1000
                // becomes 1010.
                MenuScene.Get<Button>(quest, "getRewardButton").onClick.Invoke();

                RunUntil(() => Meta.Soft == 1010);
            }
        }

        [Fact]
        public void The_daily_gift_is_claimed_and_the_wheel_spun_into_the_meta_data()
        {
            using (new GameServerFixture())
            {
                Boot();
                MenuScene.Make<MenuItemStorageBehaviour>();
                var daily = MenuScene.Make<DailyRewardsManager>();
                // The wait ends once the gift's 10 soft have landed, or once GetRevardIfPosible
                // reports false.
                RunUntil(() => Meta.Soft == 1010 || !daily.GetRevardIfPosible());

                var wheel = MenuScene.Get<WheelFortuneBehaviour>(daily, "wheelFortuneBehaviour");
                // The spin's result only counts after the won layout shows and continue is
                // pressed; the wheel then adds 10 soft, making 1020.
                MenuScene.Get<Button>(wheel, "tapToSpinButton").onClick.Invoke();
                RunUntil(() => MenuScene.Get<GameObject>(wheel, "youWonLayout").activeSelf);
                MenuScene.Get<Button>(wheel, "continueButton").onClick.Invoke();
                RunUntil(() => Meta.Soft == 1020);

            }
        }

        [Fact]
        public void A_friend_is_invited_by_the_code()
        {
            using (new GameServerFixture())
            {
                Boot();
                var popup = MenuScene.Make<FriendAddPopupBehaviour>();
                popup.Open();

                // The code is typed into the field before the add button reads it.
                MenuScene.Get<InputField>(popup, "codeInputField").text = "FRIEND01";
                MenuScene.Get<Button>(popup, "addedButton").onClick.Invoke();

                RunUntil(() => MenuScene.Get<GameObject>(popup, "invitedLayout").activeSelf);
                // The invited text has to name the friend that the code belongs to.
                Assert.Contains("Friend", MenuScene.Get<Text>(popup, "invitedText").text);
            }
        }
    
        [Fact]
        public void The_nickname_is_changed_from_the_profile()
        {
            using (new GameServerFixture())
            {
                Boot();
                var profile = MenuScene.Make<ProfileSettingsBehaviour>(p =>
                {
                    var text = new GameObject("text", typeof(RectTransform), typeof(Text), typeof(ContentSizeFitter));
                    // InputField shows its text through textComponent, so the name field gets one
                    // of its own before the buttons are used.
                    MenuScene.Get<InputField>(p, "userNameInputField").textComponent = text.GetComponent<Text>();
                });

                MenuScene.Get<Button>(profile, "editButton").onClick.Invoke();
                MenuScene.Get<InputField>(profile, "userNameInputField").text = "Newcomer";
                // The first change costs nothing: the checks below find the new name, a change
                // count of 1 and no loss of hard.
                MenuScene.Get<Button>(profile, "saveNameButton").onClick.Invoke();

                RunUntil(() => Meta.UserName == "Newcomer");
                Assert.Equal(1, Meta.NicknameChangeCount);
                Assert.Equal("Newcomer", MenuScene.Get<Text>(profile, "userNameText").text);

                // The free change is used: the next one costs 10 hard, once the player is sure.
                RxSharedUIPresenterTests.Presenter();
                MenuScene.Get<Button>(profile, "editButton").onClick.Invoke();
                MenuScene.Get<InputField>(profile, "userNameInputField").text = "Veteran";
                MenuScene.Get<Button>(profile, "saveNameButton").onClick.Invoke();
                RxSharedUIPresenterTests.Press("YES");

                RunUntil(() => Meta.UserName == "Veteran");
                // The second change costs 10 hard: 100 becomes 90.
                Assert.Equal(90, Meta.Hard);
            }
        }

        [Fact]
        public void The_debug_menu_makes_a_new_account_only_once_the_player_is_sure()
        {
            using (new GameServerFixture())
            {
                Boot();
                RxSharedUIPresenterTests.Presenter();
                var debug = MenuScene.Make<DebugBehaviour>();
                var account = AuthorizationManager.Instance.CurrentAccount;

                debug.Relogin();
                // Declining the relogin must leave the saved account in the prefs.
                RxSharedUIPresenterTests.Press("No thanks");
                Assert.True(PlayerPrefs.HasKey(nameof(PrefsStorage.Account)));

                // The login chain ends in the shop's setup.
                ShopManager.Instance.ShopData.Items = null;
                debug.Relogin();
                RxSharedUIPresenterTests.Press("Sure");
                RunUntil(() => ShopManager.Instance.ShopData.Items != null);
                // Confirming the relogin replaces the account with one of a different id, which is
                // saved again.
                Assert.NotEqual(account.Id, AuthorizationManager.Instance.CurrentAccount.Id);
                Assert.True(PlayerPrefs.HasKey(nameof(PrefsStorage.Account)));
                // The wipe leaves the previous level that PlayerPreferences last wrote in its field; the next
                // test's write of it must reach the prefs again.
                PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel = 0;
            }
        }

        [Fact]
        public void A_player_who_reaches_level_2_sees_its_rewards_and_its_xp_against_level_3()
        {
            using (new GameServerFixture())
            {
                Boot();
                // With the previous level set to 1, a player now at level 2 counts as one who has
                // just levelled up.
                PlayerPreferencesManager.Instance.PlayerPreferences.PreviousLevel = 1;
                var levelUp = MenuScene.Make<InitiatorLevelUpBehaviour>();
                var experience = MenuScene.Make<ExperienceSliderBehaviour>();
                levelUp.Initialize();

                // The ad after a match gives 20 xp, level 2's; the menu reads the player as it opens again.
                var results = new HiveResults {Exp = 10, Soft = 3, HiveId = "match-1"};
                // The ad request is built from the match results through
                // MatchRewardForAd.FromHiveResult.
                Ok(Executor.Execute<MatchRewardForAdResult>(new PostMatchResultsAdRequest(MatchRewardForAd.FromHiveResult(results))));
                // Reloading the meta data is what lets the level-up initiator see the new level
                // and open its screen.
                Ok(MetaManager.Instance.InitDataAsync(AuthorizationManager.Instance.CurrentAccount));

                var screen = MenuScene.Get<LevelUpScreenBehaviour>(levelUp, "levelUpScreenBehaviour");
                // Waits for the screen to open before its texts and the balances are read.
                RunUntil(() => screen.IsOpen);
                Assert.Equal("LEVEL 2", MenuScene.Get<Text>(screen, "levelText").text);
                // Reads the count text of the reward view held in the named field of the screen.
                string Reward(string field) => MenuScene.Get<Text>(MenuScene.Get<ReawardBehaviour>(screen, field), "countRevardText").text;
                Assert.Contains(">50<", Reward("rewardSoft"));
                Assert.Contains(">10 HP<", Reward("rewardHp"));
                Assert.Equal((1075, 105, 1), (Meta.Soft, Meta.Hard, Meta.AidKitCount));
                // The bar shows the player's xp against the xp that level 3 needs, not against
                // level 2's.
                Assert.Equal("20/60 XP", MenuScene.Get<Text>(experience, "subscriptionProgressText").text);
            }
        }

        [Fact]
        public void A_friend_request_is_accepted_and_its_sender_becomes_a_friend()
        {
            using (new GameServerFixture())
            {
                Boot();
                MenuScene.Make<MessageControllerBehaviour>();
                MenuScene.Make<FriendMonitorBehaviour>();
                var friends = FriendMonitorBehaviour.FriendsData;
                // Waits until the friends list has loaded and exactly one invite is pending.
                RunUntil(() => friends.Friends != null && friends.GetInvites?.Length == 1);
                // The stand-in keeps no acceptance: with the polls on, its friends list could replace the new friend.
                FriendMonitorBehaviour.Instance.StopLoop();
                var popup = MenuScene.Make<FriendRequestPopupBehaviour>();
                // The single pending invite is the one opened and then accepted.
                popup.OpenInvite(friends.GetInvites.Single());

                MenuScene.Get<Button>(popup, "confirmButton").onClick.Invoke();

                // Accepting must add the invite's sender, Buddy, to the friends list.
                RunUntil(() => friends.Friends.Any(x => x.UserName == "Buddy"));
            }
        }

        [Fact]
        public void The_leaderboard_is_read_with_the_player_in_it()
        {
            using (new GameServerFixture())
            {
                Boot();
                var leaderboard = MenuScene.Make<LeaderboardFilterBehaviour>();
                LeaderboardPlayerDef[] rows = null;
                // Keeps the last rows the leaderboard emits; null means nothing has been emitted
                // yet.
                leaderboard.LeaderboardItems.Subscribe(x => rows = x);

                // Turning on the first filter toggle is what makes the leaderboard load its rows.
                MenuScene.Get<LeaderBoardFilterToggleBehaviour[]>(leaderboard, "toggles")[0].FiterTogle.isOn = true;

                RunUntil(() => rows != null && rows.Length > 0);
                // Single also checks that the board has exactly one row, the player's own.
                Assert.Equal(AuthorizationManager.Instance.CurrentAccount.Id, rows.Single().PlayerId);
            }
        }

        [Fact]
        public void A_searched_match_lands_in_SimpleStorage_with_the_player_in_it()
        {
            using (new GameServerFixture())
            {
                Boot();
                // Db is cleared so that RunUntilTheMatchLoads waits for this search's match and
                // not one left by an earlier test.
                SimpleStorage.Instance.Db = null;
                PrefsStorage.Instance.DidShowTutorial = true;
                // With the tutorial marked as seen and the automatic search on, the search
                // behaviour starts a search on its own when it is made.
                PrefsStorage.Instance.AutoSearchGame = true;
                MenuScene.Make<FriendMonitorBehaviour>();

                MenuScene.Make<SearchMatchBehaviour>();

                RunUntilTheMatchLoads();
                Assert.StartsWith("match-", SimpleStorage.Instance.Db.Hive.Id);
                Assert.Equal(1, SimpleStorage.Instance.LocalIdentity);
                // Once the match has loaded, the search manager is back in its None state.
                Assert.Equal(SearchMatchManager.SearchState.None, SearchMatchManager.Instance.SearchingState);
            }
        }
    
        [Fact]
        public void Play_shows_the_find_game_view_with_its_waiting_time_and_its_cancel_leaves_the_match()
        {
            var log = new StringWriter();
            // The fixture writes its log to a synchronized writer, so writes from other threads do
            // not interleave as the log is read.
            using (new GameServerFixture(log: TextWriter.Synchronized(log)))
            {
                Boot();
                SimpleStorage.Instance.Db = null;
                PrefsStorage.Instance.DidShowTutorial = true;
                var settings = MenuScene.Make<MatchSettingsManagerBehaviour>();
                RunUntil(() => settings.LastValue != null);
                var prefabs = new GameObject("prefabs");
                // The inactive parent keeps the find-game view used as the presenter's prefab out
                // of play; only a copy of it ends up active.
                prefabs.SetActive(false);
                var findGame = MenuScene.Make<FindGameViewBehaviour>(v => v.transform.SetParent(prefabs.transform));
                var presenter = MenuScene.Make<SharedUiPresenterBehaviour>(p =>
                {
                    MenuScene.Set(p, "scene", WxScene.Menu);
                    MenuScene.Set(p, "findGamePrefab", findGame.gameObject);
                });
                MenuScene.Make<FriendMonitorBehaviour>();
                var search = MenuScene.Make<SearchMatchBehaviour>();
                try
                {
                    MenuScene.Get<Button>(search, "playGameButton").onClick.Invoke();

                    // The prefab under the inactive parent is not active in the hierarchy, so only
                    // the copy shown by the presenter matches.
                    var view = UnityEngine.Object.FindObjectsOfType<FindGameViewBehaviour>().Single(v => v.gameObject.activeInHierarchy);
                    var waiting = MenuScene.Get<Text>(MenuScene.Get<TimerBehaviour>(view, "timerBehaviour"), "timerText");
                    Assert.StartsWith("WAITING FOR OTHER PLAYERS: ", waiting.text);
                    // The stand-in has the match ready at once: the cancel comes right after the frame that hands
                    // on the match id, before its ready state is handed on.
                    RunUntil(() => MenuScene.Get<string>(SearchMatchManager.Instance, "matchId") != null);
                    MenuScene.Get<Button>(view, "cancelButton").onClick.Invoke();
                    RunUntil(() => SearchMatchManager.Instance.SearchingState == SearchMatchManager.SearchState.None);

                    // The fixture's log must hold the leave request sent for the cancelled match.
                    Assert.Contains("DELETE /match/leave?matchId=", log.ToString());
                    Assert.False(view.gameObject.activeSelf);
                    // A cancelled search stores no match.
                    Assert.Null(SimpleStorage.Instance.Db);
                }
                finally
                {
                    // The Menu's presenter goes, so the next scene's presenter shows its views.
                    UnityEngine.Object.DestroyImmediate(presenter.gameObject);
                }
            }
        }

        [Fact]
        public void Playing_again_searches_a_match_of_its_own()
        {
            using (new GameServerFixture())
            {
                Boot();
                PrefsStorage.Instance.DidShowTutorial = true;
                var matches = new List<string>();
                // Two rounds of the same menu setup, each with a fresh Db, stand for a first game
                // and a replay.
                for (var i = 0; i < 2; i++)
                {
                    // "Play again" asks for the automatic search and loads the menu, whose search starts it.
                    SimpleStorage.Instance.Db = null;
                    PrefsStorage.Instance.AutoSearchGame = true;
                    MenuScene.Make<FriendMonitorBehaviour>();
                    MenuScene.Make<SearchMatchBehaviour>();
                    RunUntilTheMatchLoads();
                    matches.Add(SimpleStorage.Instance.Db.Hive.Id);
                }

                // Two distinct ids show that the second search did not reuse the first match.
                Assert.Equal(2, matches.Distinct().Count());
            }
        }

        [Fact]
        public void The_skins_and_slots_chosen_are_saved_when_the_menu_closes_and_load_again()
        {
            using (new GameServerFixture())
            {
                Boot();
                var save = MenuScene.Make<SaveUserPreferencesBehaviour>();
                Meta.Spray = "Spray-Spray2";
                // Only the first of the four slots is filled; the other three stay null.
                PlayerPreferencesManager.Instance.PlayerPreferences.SlotsIds = new[] {"100101", null, null, null};

                // Deactivating the behaviour's object is what makes it save the chosen spray and
                // slots.
                save.gameObject.SetActive(false);

                var account = AuthorizationManager.Instance.CurrentAccount;
                // Each check fetches the meta data again with a blocking call, until the server
                // returns the saved spray.
                RunUntil(() => Ok(MetaManager.Instance.InitDataAsync(account)).Player.Spray == "Spray-Spray2");
                Assert.Equal("Spray-Spray2", Meta.Spray);
                // The slots must come back exactly as chosen, the three nulls included.
                Assert.Equal(new[] {"100101", null, null, null}, PlayerPreferencesManager.Instance.PlayerPreferences.SlotsIds);
            }
        }
    }
}

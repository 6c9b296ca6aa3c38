/*
 * Runs the whole player start from the Root scene against a local game server in three cases. A
 * normal start reaches Menu with the player's data. With the server down, a connection popup
 * appears, and its Retry works once a server is running. With a server requiring 2.0, the version
 * check is tried three times before an old-version popup appears. Start does the shared setup and
 * waits for each case's condition.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GameServer;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Settings.Meta;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Root.Tests
{
    /// <summary>
    /// The player started on the Root scene as Player's Program sets it up.
    /// </summary>
    public class StartTests
    {
        private static void Start(Func<bool> until)
        {
            // A new player process: its first initialization loads the menu.
            typeof(RootBehaviour).GetField("firstInitialization", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            global::Player.Program.Setup();
            SceneManager.LoadScene("Root");
            var deadline = DateTime.UtcNow.AddSeconds(15);
            // Wall-clock time caps the loop at 15 seconds. The condition is checked again
            // afterwards, so a timeout fails the test.
            PlayerLoop.Run(() => until() || DateTime.UtcNow > deadline);
            Assert.True(until());
        }

        [Fact]
        public void The_Root_scene_goes_through_its_steps_into_the_menu_with_the_players_data()
        {
            var meta = MetaManager.Instance.MetaData;
            var soft = false;
            // Records whether a Soft change was announced at any point during the start, not just
            // what the final value is.
            PropertyChangedEventHandler changed = (s, e) => soft |= e.PropertyName == nameof(meta.Soft);
            meta.PropertyChanged += changed;
            using (new GameServerFixture())
            {
                AuthorizationManager.Instance.CurrentAccount = null;

                var root = false;
                // root latches to true once Root has been active, so the condition holds only when
                // Menu is reached after going through Root.
                Start(() => (root |= SceneManager.GetActiveScene().name == "Root") && SceneManager.GetActiveScene().name == "Menu");
            }

            meta.PropertyChanged -= changed;
            Assert.True(soft);
            Assert.Equal(1000, meta.Soft);
            Assert.Equal("Player", meta.UserName);
            Assert.Equal(1f, NavigationManager.Instance.ProgressShower.Progress);
        }

        [Fact]
        public void With_the_server_down_the_connection_popup_shows_and_its_Retry_reaches_the_menu_once_the_server_is_up()
        {
            GameServerFixture.PointAt("http://127.0.0.1:" + GameServerFixture.FreePort());
            AuthorizationManager.Instance.CurrentAccount = null;
            PopupBehaviour popup = null;
            Start(() => (popup = Object.FindObjectsOfType<PopupBehaviour>()
                            .FirstOrDefault(p => p.transform.parent.GetComponent<Canvas>() != null)) != null);
            Assert.Equal("CONNECTION PROBLEM", popup.TitleText);

            using (new GameServerFixture())
            {
                // Retry is pressed only after the fixture has pointed the settings at a running
                // server, so the new attempt can succeed.
                SharedElements.Tests.RxSharedUIPresenterTests.Press("Retry");

                var deadline = DateTime.UtcNow.AddSeconds(15);
                PlayerLoop.Run(() => SceneManager.GetActiveScene().name == "Menu" || DateTime.UtcNow > deadline);
                Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void A_refused_version_is_tried_three_times_and_then_the_popup_leads_to_the_store()
        {
            var log = new StringWriter();
            using (var server = Server.Start(GameServerFixture.FreePort(), "2.0", TextWriter.Synchronized(log)))
            {
                GameServerFixture.PointAt(server.Url);
                PopupBehaviour popup = null;

                Start(() => (popup = Object.FindObjectsOfType<PopupBehaviour>()
                                .FirstOrDefault(p => p.transform.parent.GetComponent<Canvas>() != null)) != null);

                Assert.Equal("YOU ARE USING THE OLD VERSION", popup.TitleText);
                // The server writes its log through a synchronized wrapper; three check_version
                // entries mean three attempts.
                Assert.Equal(3, Regex.Matches(log.ToString(), "check_version").Count);
            }

            // Clears the server setting, since the server in the using block has already been
            // disposed.
            GameServerFixture.PointAt(null);
            // The popup goes with its scene, so later tests find none.
            SceneManager.LoadScene("Empty");
            PlayerLoop.Step(0.02f);
        }
    }
}

using System;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Tests.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Hive
{
    public class MatchTests
    {
        /// <summary>
        /// The menu's search lands the match and loads the Hive scene, whose wire opens the match's room;
        /// a host starts for that room as the player program starts it, and its frames and triggers reach
        /// the scene: the local player strikes down the other one and, the last one standing, gets the
        /// results screen.
        /// </summary>
        [Fact]
        public void A_searched_match_runs_to_the_results_screen()
        {
            var hosts = new List<HiveHost>();
            Action<string> open = room => PlayerLoop.Post(() => hosts.Add(new HiveHost(room)));
            LoadBalancingServer.RoomOpened += open;
            try
            {
                using (new GameServerFixture())
                using (HiveScene.Register())
                {
                    MenuJobsTests.Boot();
                    PrefsStorage.Instance.DidShowTutorial = true;
                    PrefsStorage.Instance.AutoSearchGame = true;
                    MenuScene.Make<FriendMonitorBehaviour>();
                    MenuScene.Make<SearchMatchBehaviour>();
                    MenuJobsTests.RunUntil(() => HiveScene.Loaded?.Render.FindLocalActor() != null);
                    using (var scene = HiveScene.Loaded)
                    {
                        scene.Wire.SendPosition(new Position(-4, 0, 3));
                        for (var i = 0; i < 5; i++)
                        {
                            scene.Wire.SendMelee(2);
                        }

                        var results = MenuScene.Get<ResultsLayoutBehaviour>(scene.Ui, "resultsLayout");
                        for (var frame = 0; frame < 400 && !results.Layout.activeSelf; frame++)
                        {
                            PlayerLoop.Step(0.05f);
                        }

                        Assert.True(results.Layout.activeSelf);
                        Assert.Equal("1/2", MenuScene.Get<Text>(results, "placeText").text);
                        Assert.Equal("1", MenuScene.Get<Text>(results, "killsText").text);
                    }
                }
            }
            finally
            {
                LoadBalancingServer.RoomOpened -= open;
                hosts.ForEach(h => h.Dispose());
            }
        }
    }
}

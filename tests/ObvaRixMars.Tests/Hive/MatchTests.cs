using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Sources.Behaviours.Items;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Tests.Menu;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Hive
{
    public class MatchTests
    {
        /// <summary>
        /// The menu's search lands the match and loads the Hive scene, whose wire opens the match's room;
        /// a host starts for that room as the player program starts it, and the match is played in the
        /// scene once the local actor is drawn.
        /// </summary>
        private static void Play(Action<HiveScene> match, Action beforeSearch = null)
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
                    beforeSearch?.Invoke();
                    MenuScene.Make<FriendMonitorBehaviour>();
                    MenuScene.Make<SearchMatchBehaviour>();
                    MenuJobsTests.RunUntil(() => HiveScene.Loaded?.Render.FindLocalActor() != null);
                    using (var scene = HiveScene.Loaded)
                    {
                        match(scene);
                    }
                }
            }
            finally
            {
                LoadBalancingServer.RoomOpened -= open;
                hosts.ForEach(h => h.Dispose());
            }
        }

        /// <summary>The local player strikes down the other one and, the last one standing, gets the results screen.</summary>
        [Fact]
        public void A_searched_match_runs_to_the_results_screen()
        {
            Play(scene =>
            {
                var results = MenuScene.Get<ResultsLayoutBehaviour>(scene.Ui, "resultsLayout");
                StrikeDownTheOther(scene, () => results.Layout.activeSelf);

                Assert.True(results.Layout.activeSelf);
                Assert.Equal("1/2", MenuScene.Get<Text>(results, "placeText").text);
                Assert.Equal("1", MenuScene.Get<Text>(results, "killsText").text);
            });
        }

        /// <summary>Holding the aim stick with the pistol shoots the player in front of it.</summary>
        [Fact]
        public void A_pistol_shot_takes_health_from_the_player_in_front()
        {
            Play(scene =>
            {
                // Landed behind the other player, facing it, and given the pistol once the match starts.
                scene.Wire.SendPosition(new Position(-5, 0, -2));
                PlayerLoop.StepFor(5f, 0.05f);
                scene.Wire.SendTake("i1");
                PlayerLoop.StepFor(1f, 0.05f);

                // One shot of 25.
                scene.Ui.RotateJoystick.OnPointerDown(new PointerEventData {position = Vector2.zero});
                scene.Ui.RotateJoystick.OnDrag(new PointerEventData {position = new Vector2(0f, 50f)});
                PlayerLoop.Step(0.05f);
                scene.Ui.RotateJoystick.OnPointerUp(new PointerEventData());
                PlayerLoop.StepFor(0.5f, 0.05f);

                Assert.Equal(75, Actor(2).Health);
            });
        }

        /// <summary>
        /// Outside the zone, once its stage starts, a player loses health; the medkit it took gives health back.
        /// </summary>
        [Fact]
        public void A_player_hurt_outside_the_zone_heals_with_a_medkit()
        {
            Play(scene =>
            {
                scene.Wire.SendPosition(new Position(120, 0, 0));
                PlayerLoop.StepFor(5f, 0.05f);
                scene.Wire.SendTake("i2");
                for (var frame = 0; frame < 400 && Actor(1).Health == 150; frame++)
                {
                    PlayerLoop.Step(0.1f);
                }

                var hurt = Actor(1).Health;
                Assert.True(hurt < 150);
                var consumable = scene.Root.GetComponentsInChildren<OverlayDollListItemBehaviour>(true)
                    .Single(i => i.DollType == OverlayDollListItemBehaviour.Consumable);
                MenuScene.Get<Button>(consumable, "layoutButton").onClick.Invoke();
                PlayerLoop.StepFor(0.3f, 0.05f);

                Assert.True(Actor(1).Health > hurt);
            });
        }

        /// <summary>
        /// The medkit of a level-up comes into the next match: its row in the assemble list shows it, assembling it puts it
        /// in the consumable slot and counts the row down, and the host's results carry it as used.
        /// </summary>
        [Fact]
        public void A_medkit_of_a_level_up_is_assembled_in_the_next_match_and_counted_as_used()
        {
            Play(scene =>
            {
                PlayerLoop.StepFor(5f, 0.05f);
                var ends = new List<End>();
                MenuScene.Get<Mars.Engine.Wire.Wire>(scene.Wire, "localWire").EventListener
                    .Where(e => e.Code == Codes.FrameWrapper)
                    .Select(e => e.GetBytes().FromCompact<FrameWrapper>().Buffer)
                    .Where(buffer => buffer?.Codes?.Contains(Codes.EndTrigger) == true)
                    .Subscribe(buffer => ends.Add(buffer.Packets[buffer.Codes.IndexOf(Codes.EndTrigger)].FromCompact<End>()));
                var inventory = scene.Root.GetComponent<InventoryBehaviour>();
                AssembleListItemBehaviour Medkit() => MenuScene.Get<GameObject>(inventory, "rootAssembleListLayout")
                    .GetComponentsInChildren<AssembleListItemBehaviour>(true)
                    .Single(row => MenuScene.Get<Text>(row, "itemNameText").text == "MEDKIT");
                string YouHave() => MenuScene.Get<Text>(Medkit(), "consumeCountText").text;

                MenuScene.Get<Button>(scene.Ui, "inventoryButton").onClick.Invoke();
                PlayerLoop.Step(0.05f);
                Assert.Contains("YOU HAVE:</size> <b><color=#FFBA00>1<", YouHave());
                MenuScene.Get<Button>(Medkit(), "actionButton").onClick.Invoke();
                PlayerLoop.StepFor(2f, 0.05f);

                var slot = Actor(1).Doll.Single(d => d.DollType == 6).Item;
                Assert.Equal("2000", SimpleStorage.Instance.Db.FindItemDef(slot).Id);
                Assert.Contains(">0<", YouHave());

                StrikeDownTheOther(scene, () => ends.Count > 0);

                var used = ends.Single().Results.ConsumableReduces.Single();
                Assert.Equal(("2000", 1), (used.Id, used.Count));
            }, () =>
            {
                // The ad after an earlier match gives the xp of level 2, whose reward is a medkit.
                var results = new HiveResults {Exp = 10, Soft = 3, HiveId = "match-1"};
                GameServerFixture.Await(Executor.Execute<MatchRewardForAdResult>(new PostMatchResultsAdRequest(MatchRewardForAd.FromHiveResult(results))));
            });
        }

        /// <summary>The spray button draws the player's own spray where it stands.</summary>
        [Fact]
        public void The_spray_button_draws_the_players_spray()
        {
            Play(scene =>
            {
                PlayerLoop.StepFor(5f, 0.05f);

                MenuScene.Get<Button>(scene.Ui, "sprayButton").onClick.Invoke();
                PlayerLoop.StepFor(1.5f, 0.05f);

                // The player's spray is the game's default, the first of the scene's sprays.
                var spray = UnityEngine.Object.FindObjectsOfType<SprayRenderBehaviour>().Single();
                Assert.Equal("sprayOverlays0", spray.SpriteRenderer.sprite.name);
            });
        }

        /// <summary>After a drop the wire gets back into the match: the frames come again and the player walks on.</summary>
        [Fact]
        public void A_dropped_player_gets_back_into_the_match_and_walks_on()
        {
            Play(scene =>
            {
                PlayerLoop.StepFor(5f, 0.05f);

                LoadBalancingServer.Drop(AuthorizationManager.Instance.CurrentAccount.Id);
                PlayerLoop.StepFor(2f, 0.05f);
                var from = Actor(1).Orientation.Position.ToVector();
                scene.Ui.TransformJoystick.OnPointerDown(new PointerEventData {position = Vector2.zero});
                scene.Ui.TransformJoystick.OnDrag(new PointerEventData {position = new Vector2(50f, 0f)});
                PlayerLoop.StepFor(1f, 0.05f);

                Assert.False(MenuScene.Get<GameObject>(scene.Ui, "connectLayout").activeSelf);
                Assert.True(Actor(1).Orientation.Position.ToVector().x > from.x + 1f);
            });
        }

        /// <summary>With the network kept down, the tries count down and the layout settles on "Disconnected".</summary>
        [Fact]
        public void A_network_that_stays_down_ends_in_disconnected()
        {
            Play(scene =>
            {
                LoadBalancingServer.Drop(AuthorizationManager.Instance.CurrentAccount.Id, TimeSpan.FromMinutes(1));
                var shown = new List<string>();
                for (var frame = 0; frame < 200; frame++)
                {
                    PlayerLoop.Step(0.05f);
                    var text = MenuScene.Get<Text>(scene.Ui, "connectText").text;
                    if (shown.LastOrDefault() != text)
                    {
                        shown.Add(text);
                    }
                }

                Assert.Equal(new[] {"Disconnect...", "Reconnect... 3", "Reconnect... 2", "Reconnect... 1", "Reconnect... 0", "Reconnect... -1", "Disconnected"},
                    shown.SkipWhile(text => text != "Disconnect..."));
                Assert.True(MenuScene.Get<GameObject>(scene.Ui, "connectLayout").activeSelf);
            });
        }

        /// <summary>The local player lands beside the other one and strikes it down; the frames run until the given point.</summary>
        private static void StrikeDownTheOther(HiveScene scene, Func<bool> until)
        {
            scene.Wire.SendPosition(new Position(-4, 0, 3));
            for (var i = 0; i < 5; i++)
            {
                scene.Wire.SendMelee(2);
            }

            for (var frame = 0; frame < 400 && !until(); frame++)
            {
                PlayerLoop.Step(0.05f);
            }
        }

        private static Actor Actor(byte identity) => WorldProvider.Instance.CurrentWorld.FindActor(identity);
    }
}

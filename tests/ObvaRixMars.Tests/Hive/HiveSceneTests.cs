/*
 * Drives the Hive scene through the HiveScene fixture: each test starts the scene, sends it a
 * world frame with SendFrame, works its UI by invoking buttons and joystick pointer events,
 * advances PlayerLoop, and then checks where actors are drawn, what the UI texts read, or which
 * packets the scene sent back, read by code with Received. UI parts are reached by field name
 * through MenuScene.Get, so a renamed field breaks these tests.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Tests.Menu;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ItemPackets = ObvaRix.Mars.Engine.Models.Packets.Items;

namespace ObvaRix.Mars.Tests.Hive
{
    public class HiveSceneTests
    {
        [Fact]
        public void The_scene_connects_and_joins_the_room_named_after_its_hive()
        {
            using (var scene = new HiveScene())
            {
                var joined = false;
                // The listener is attached before Start, which is where the join is expected to
                // happen.
                scene.Wire.JoinListener.Subscribe(_ => joined = true);
                scene.Start();

                Assert.True(joined);
                // The room the player made is the one the room's side finds under the hive's name.
                Assert.Equal("p1", scene.Room.CurrentProperties["id"]);
            }
        }

        [Fact]
        public void A_frame_becomes_the_current_world_and_its_actors_are_drawn_where_it_puts_them()
        {
            using (var scene = new HiveScene().Start())
            {
                // The fixture's World() is sent as a frame; it holds actors 1 and 2.
                scene.SendFrame(scene.World());

                Assert.Equal(new byte[] {1, 2}, WorldProvider.Instance.CurrentWorld.Actors.Select(a => a.Identity));
                // Rendered actors are keyed by identity; the keys are sorted because a
                // dictionary's order is not defined.
                Assert.Equal(new byte[] {1, 2}, scene.Render.Actors.Keys.OrderBy(k => k));
                Assert.Equal(new Vector3(-5f, 0f, 3f), scene.Render.FindActor(2).transform.position);
                // The local actor is drawn at (10, 0, 20), the spot the ready button below is
                // expected to send.
                Assert.Equal(new Vector3(10f, 0f, 20f), scene.Render.FindLocalActor().transform.position);
            }
        }

        [Fact]
        public void Picking_the_landing_spot_sends_its_position()
        {
            using (var scene = new HiveScene().Start())
            {
                scene.SendFrame(scene.World());

                MenuScene.Get<Button>(scene.Ui.PositionLayout, "readyButton").onClick.Invoke();
                // Half a second in 0.05 s steps lets the position packet go out before Received
                // reads it.
                PlayerLoop.StepFor(0.5f, 0.05f);

                // Ready before touching the map picks the actor's own spot.
                var position = scene.Received<Position>(Codes.Position).Single();
                Assert.Equal(new Vector3(10f, 0f, 20f), position.ToVector());
            }
        }

        [Fact]
        public void Taking_equipping_dropping_and_consuming_send_their_packets()
        {
            using (var scene = new HiveScene().Start())
            {
                var world = scene.World();
                var actor = world.FindActor(HiveScene.Local);
                // A medkit lies at the player's feet, another sits in the consumable slot and the
                // pistol is in the bag.
                var medkit = new AssembleIds(ItemDef.MedkitDefId).ToString();
                ((WorldItem) world.FindItem("i2")).Orientation = actor.Orientation;
                // The medkit's id is built from its definition id so that the consume packet at
                // the end can be compared to it.
                actor.Doll.Add(new DollItem {DollType = ActorDefines.DollConsumable, Item = new Item {Id = medkit}});
                actor.Inventory.Add(new Item {Id = "i1", CurrentClipSize = 3});
                // The pistol i1 is taken off the world's items so it exists only in the bag.
                world.Items.RemoveAll(i => i.Id == "i1");
                scene.SendFrame(world);
                PlayerLoop.StepFor(0.5f, 0.05f);

                var box = MenuScene.Get<BoxInventoryBehaviour>(scene.Ui, "boxInventoryBehaviour");
                // The first box cell is i2, the item moved to the actor's own orientation.
                var loot = box.GetComponentInChildren<BoxInventoryListItemBehaviour>();
                // Each cell names its item's type.
                Assert.Equal("CONSUMABLE", MenuScene.Get<Text>(loot, "typeText").text);
                MenuScene.Get<Button>(loot, "layoutButton").onClick.Invoke();
                PlayerLoop.StepFor(0.5f, 0.05f);
                Assert.Equal("i2", scene.Received<ItemPackets.Take>(Codes.Take).Single().ItemId);

                MenuScene.Get<Button>(scene.Ui, "inventoryButton").onClick.Invoke();
                // The first inventory cell is the pistol i1, as its PISTOL type text shows.
                var cell = scene.Root.GetComponentsInChildren<InventoryListItemBehaviour>().First();
                Assert.Equal("PISTOL", MenuScene.Get<Text>(cell, "typeText").text);
                // The cell's action button and then the doll's weapon button together make the
                // equip into the weapon slot.
                MenuScene.Get<Button>(cell, "actionButton").onClick.Invoke();
                var doll = scene.Root.GetComponentInChildren<InventoryDollBehaviour>();
                MenuScene.Get<Button>(doll, "weaponButton").onClick.Invoke();
                MenuScene.Get<Button>(cell, "dropButton").onClick.Invoke();
                // Inactive objects are searched too, and the overlay slot is picked by its doll
                // type.
                var consumable = scene.Root.GetComponentsInChildren<OverlayDollListItemBehaviour>(true).Single(i => i.DollType == OverlayDollListItemBehaviour.Consumable);
                MenuScene.Get<Button>(consumable, "layoutButton").onClick.Invoke();
                PlayerLoop.StepFor(0.5f, 0.05f);

                // Each of the three actions is expected to send exactly one packet.
                var equip = scene.Received<ItemPackets.Equip>(Codes.Equip).Single();
                Assert.Equal(ActorDefines.DollWeapon, equip.Doll);
                Assert.Equal("i1", equip.ItemId);
                Assert.Equal(new List<string> {"i1"}, scene.Received<ItemPackets.Drop>(Codes.Drop).Single().ItemIds);
                var consume = scene.Received<ItemPackets.Consume>(Codes.Consume).Single();
                Assert.Equal(ItemPackets.Consume.Start, consume.State);
                Assert.Equal(medkit, consume.ItemId);
            }
        }

        [Fact]
        public void A_player_who_stood_still_and_crouched_walks_on_with_the_joystick()
        {
            using (var scene = new HiveScene().Start())
            {
                scene.SendFrame(scene.World());
                var actor = scene.Render.FindLocalActor();
                // Still for more than the 2 s crouch delay.
                PlayerLoop.StepFor(2.5f, 0.05f);
                // After standing still past the delay the actor is crouched.
                Assert.True(actor.GetComponent<ActorTransformBehaviour>().CrouchEnabled);
                var from = actor.transform.position;

                var joystick = scene.Ui.TransformJoystick;
                joystick.OnPointerDown(new PointerEventData {position = Vector2.zero});
                joystick.OnDrag(new PointerEventData {position = new Vector2(50f, 0f)});
                // A drag of 50 along x for one second of loop time should carry the actor more
                // than one unit along x.
                PlayerLoop.StepFor(1f, 0.05f);

                Assert.True(actor.transform.position.x > from.x + 1f);
            }
        }

        [Fact]
        public void A_player_walking_in_the_open_at_60_frames_a_second_keeps_its_collisions()
        {
            using (var scene = new HiveScene().Start())
            {
                scene.SendFrame(scene.World());

                var joystick = scene.Ui.TransformJoystick;
                joystick.OnPointerDown(new PointerEventData {position = Vector2.zero});
                joystick.OnDrag(new PointerEventData {position = new Vector2(50f, 0f)});
                // Past the 2 s after which a player that does not get on is pushed free of what holds it.
                PlayerLoop.StepFor(2.3f, 0.016f);

                // At the end of the walk, collisions between layers 10 and 0 must not be left
                // ignored.
                Assert.False(Physics.GetIgnoreLayerCollision(10, 0));
            }
        }

        [Fact]
        public void A_death_of_the_local_player_opens_the_results_it_carries()
        {
            using (var scene = new HiveScene().Start())
            {
                scene.SendFrame(scene.World());

                // The death carries the results for the local player: place 2, 3 kills, killed by
                // actor 2.
                scene.Send(Codes.DeathTrigger, new Death(HiveScene.Local, new HiveResults {Identity = HiveScene.Local, Place = 2, Kills = 3, Killer = 2}));
                // Two seconds of loop time let the results layout open.
                PlayerLoop.StepFor(2f, 0.05f);

                var results = MenuScene.Get<ResultsLayoutBehaviour>(scene.Ui, "resultsLayout");
                Assert.True(results.Layout.activeSelf);
                // Place 2 is shown over 2, the number of actors in the frame.
                Assert.Equal("2/2", MenuScene.Get<Text>(results, "placeText").text);
                Assert.Equal("3", MenuScene.Get<Text>(results, "killsText").text);
            }
        }
    }
}

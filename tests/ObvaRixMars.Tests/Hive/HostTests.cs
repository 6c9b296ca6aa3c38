/*
 * Drives a HiveHost in a room named by a new GUID on the server fixture and checks the frames it
 * broadcasts. Each player joins through its own Wire. The constructor authorizes the account and
 * runs the loop until the host has joined. Join connects a Wire and collects every frame it
 * receives, Send wraps a packet in an Identity for one player's Wire, and Await searches the
 * collected frames' event buffers for a code. Send picks the Wire at identity minus one, so
 * players must join in identity order, with the signed-in player first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.Hive;
using UniRx;
using UnityEngine;
using Xunit;
using ItemPackets = ObvaRix.Mars.Engine.Models.Packets.Items;

namespace ObvaRix.Mars.Hive.Tests
{
    /// <summary>
    /// The host of a room on the GameServer stand-in's arena (the signed-in player as identity 1, p2 as
    /// identity 2, a pistol i1 on the ground), with players joined through their own Wires.
    /// </summary>
    public class HostTests : IDisposable
    {
        private readonly GameServerFixture server = new GameServerFixture();
        /// <summary>
        /// A fresh GUID in "N" form, 32 hex digits, keeps each test's room apart.
        /// </summary>
        private readonly string room = new RoomId("v1", Guid.NewGuid().ToString("N")).ToString();
        private readonly HiveHost host;
        private readonly List<Wire> wires = new List<Wire>();

        public HostTests()
        {
            // Blocks until authorization finishes, so that PlayerId can read the current account.
            GameServerFixture.Await(AuthorizationManager.Instance.Authorize());
            host = new HiveHost(room);
            var joined = false;
            host.JoinListener.Subscribe(_ => joined = true);
            // Fails the constructor if the host hasn't joined within Run's deadline.
            Run(() => joined);
        }

        public void Dispose()
        {
            // The host is disposed first, then the player Wires, then the server.
            host.Dispose();
            wires.ForEach(w => w.Disconnect());
            server.Dispose();
        }

        [Fact]
        public void A_take_comes_back_as_a_take_trigger_in_a_frame_whose_world_holds_the_item_in_the_inventory()
        {
            var frames = Join(PlayerId);

            Send(1, Codes.Take, new ItemPackets.Take("i1"));
            var (frame, take) = Await<Take>(frames, Codes.TakeTrigger);

            Assert.Equal(0, take.Result);
            Assert.Equal("i1", take.ItemId);
            Assert.Contains(frame.World.FindActor(1).Inventory, i => i.Id == "i1");
        }

        [Fact]
        public void A_kill_ends_in_a_death_packet_with_the_results_of_the_rules()
        {
            // The signed-in player joins first, so it becomes wires[0], which Send uses for
            // identity 1. Frames are read from p2's Wire.
            Join(PlayerId);
            var frames = Join("p2");

            Kill();
            var results = Await<Death>(frames, Codes.DeathTrigger).packet.Results;

            Assert.Equal(("p2", 2, 1, 2, 0), (results.PlayerId, results.Place, results.Killer, results.Identity, results.Kills));
            // Second of two: 10 exp and 3 soft, honor 0 for no move, take or damage, rating -10.
            Assert.Equal((10, 3, 0, -10), (results.Exp, results.Soft, results.Honor, results.Rating));
        }

        [Fact]
        public void A_landing_pick_is_tracked_and_counts_in_the_honor_of_the_results()
        {
            Join(PlayerId);
            var frames = Join("p2");

            Send(2, Codes.Position, new Position(-5, 0, 3));
            Kill();
            var results = Await<Death>(frames, Codes.DeathTrigger).packet.Results;

            // The tracker counted the one position that identity 2 sent.
            Assert.Equal(1, host.Engine.Tracker.Get(2, Keys.Position));
            // Second of two with no move, take or damage, but landed where it picked: honor 1, not 0.
            Assert.Equal(1, results.Honor);
        }

        [Fact]
        public void The_last_one_standing_gets_the_end_with_its_results()
        {
            // This time frames are read from the winner's Wire.
            var frames = Join(PlayerId);
            Join("p2");

            Kill();
            var end = Await<End>(frames, Codes.EndTrigger).packet;

            Assert.Equal(1, end.Identity);
            // First with a kill: 17 exp, 9 soft, honor 5, rating 10.
            Assert.Equal((1, 1, 17, 9, 5, 10), (end.Results.Place, end.Results.Kills, end.Results.Exp, end.Results.Soft,
                end.Results.Honor, end.Results.Rating));
        }

        private static string PlayerId => AuthorizationManager.Instance.CurrentAccount.Id;

        /// <summary>
        /// Player 1 lands beside player 2 and strikes it down: five melee hits of 20.
        /// </summary>
        private void Kill()
        {
            // Send neither steps the loop nor waits, so the wires run only in the following Await.
            Send(1, Codes.Position, new Position(-4, 0, 3));
            for (var i = 0; i < 5; i++)
            {
                Send(1, Codes.Melee, new Melee(2));
            }
        }

        private List<FrameWrapper> Join(string playerId)
        {
            var wire = new Wire(false, playerId, playerId);
            var frames = new List<FrameWrapper>();
            // Only FrameWrapper events are decoded and kept, in arrival order.
            wire.EventListener.Where(e => Codes.FrameWrapper == e.Code)
                .Subscribe(e => frames.Add(e.GetBytes().FromCompact<FrameWrapper>()));
            wires.Add(wire);
            // Joins the room once the connection completes, and the wait ends at the first frame
            // received.
            wire.Connect().Subscribe(w => wire.Join(room));
            Run(() => frames.Count > 0);
            return frames;
        }

        private void Send<T>(byte identity, byte code, T packet) where T : ICompactSerializable
        {
            // wires follows Join order, so identity n uses the nth Wire. The packet goes out
            // wrapped in an Identity that carries its code.
            wires[identity - 1].Reliable(Codes.Identity, Identity.New(identity, code, packet).AsCompact());
        }

        /// <summary>
        /// The first frame carrying a packet of the code in its buffer, and that packet.
        /// </summary>
        private (FrameWrapper frame, T packet) Await<T>(List<FrameWrapper> frames, byte code) where T : ICompactSerializable
        {
            (FrameWrapper, T) found = default;
            Run(() => frames.Any(f =>
            {
                // A frame with no buffer or no codes gives -1, and IndexOf finds only the first
                // packet of the code in a frame.
                var index = f.Buffer?.Codes?.IndexOf(code) ?? -1;
                // found changes only on a hit, and Any stops at the first hit, so each check
                // leaves found at the earliest matching frame, including the final check that Run
                // asserts.
                found = -1 == index ? found : (f, f.Buffer.Packets[index].FromCompact<T>());
                return -1 != index;
            }));
            return found;
        }

        private void Run(Func<bool> until)
        {
            // The deadline is wall-clock time, ten seconds from now, not game time.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            PlayerLoop.Run(() =>
            {
                wires.ForEach(w => w.Step());
                // Every Wire is stepped once per frame before the condition is checked. The loop
                // ends on the condition or on the deadline.
                return until() || DateTime.UtcNow > deadline;
            });
            // Checks the condition once more, so a timeout fails the test here.
            Assert.True(until());
        }
    }
}

/*
 * Tests Wire, the room connection, against a load-balancing server: connecting, joining, events,
 * broadcasts, room properties, disconnects, drops and reconnects. Tests advance wires only by
 * calling Step and check results after stepping. Each test uses a new Guid as its room name so
 * rooms from other tests do not interfere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UniRx;
using Xunit;

namespace ObvaRix.Mars.Engine.Wire.Tests
{
    public class WireTests
    {
        private static void Step(params Wire[] wires)
        {
            // Three rounds, with every wire stepped in each round, give both sides of an exchange
            // the chance to send and to receive.
            for (var i = 0; i < 3; i++)
                foreach (var wire in wires) wire.Step();
        }

        private static Wire Connected(string playerId)
        {
            // The player id is passed for both string arguments.
            var wire = new Wire(false, playerId, playerId);
            Wire connected = null;
            wire.Connect().Subscribe(w => connected = w);
            Step(wire);
            Assert.Same(wire, connected);
            return wire;
        }

        private static Wire Joined(string playerId, string room)
        {
            var wire = Connected(playerId);
            Room joined = null;
            wire.Join(room).Subscribe(r => joined = r);
            Step(wire);
            Assert.NotNull(joined);
            return wire;
        }

        private static List<EventData> Received(Wire wire)
        {
            var events = new List<EventData>();
            // Only events that arrive after subscribing are collected, which is why the tests call
            // this after joining.
            wire.EventListener.Subscribe(events.Add);
            return events;
        }

        [Fact]
        public void Two_wires_join_one_room_and_each_event_reaches_the_other_with_its_bytes()
        {
            var room = Guid.NewGuid().ToString();
            var first = Joined("first", room);
            var second = Joined("second", room);
            var atFirst = Received(first);
            var atSecond = Received(second);

            first.Event(1, new byte[] { 1, 2 });
            first.Reliable(2, new byte[] { 3 });
            Step(first, second);

            // Without the broadcast flag the sender gets nothing back, while the other wire gets
            // both events in the order they were sent, code 1 then code 2.
            Assert.Empty(atFirst);
            Assert.Equal(new byte[] { 1, 2 }, atSecond.Select(e => e.Code));
            Assert.Equal(new byte[] { 1, 2 }, atSecond[0].GetBytes());
            Assert.Equal(new byte[] { 3 }, atSecond[1].GetBytes());
        }

        [Fact]
        public void A_broadcast_reaches_its_sender_too()
        {
            var room = Guid.NewGuid().ToString();
            var first = Joined("first", room);
            var second = Joined("second", room);
            var atFirst = Received(first);
            var atSecond = Received(second);

            // The trailing true makes the event reach the sender as well as the other wire.
            first.Reliable(5, new byte[] { 9 }, true);
            Step(first, second);

            Assert.Equal(new byte[] { 9 }, atFirst.Single().GetBytes());
            Assert.Equal(new byte[] { 9 }, atSecond.Single().GetBytes());
        }

        [Fact]
        public void UpdateProperties_emits_first_and_then_only_when_the_room_properties_differ()
        {
            var room = Guid.NewGuid().ToString();
            var first = Joined("first", room);
            var second = Joined("second", room);
            var emitted = 0;
            first.PropertiesListener.Subscribe(_ => emitted++);

            // The first update emits; a second one with unchanged properties does not, so the
            // count stays at 1.
            first.UpdateProperties();
            first.UpdateProperties();
            Assert.Equal(1, emitted);

            // The other wire sets stage to 2, so the next update sees a difference and emits once,
            // making 2; the update after that adds nothing.
            Assert.True(second.Properties("stage", 2));
            first.UpdateProperties();
            first.UpdateProperties();
            Assert.Equal(2, emitted);
        }

        [Fact]
        public void Disconnect_answers_on_its_own_stream_while_a_drop_emits_on_InterruptListener()
        {
            var leaving = Connected("leaving");
            var dropped = Connected("dropped");
            var disconnected = 0;
            var interrupts = 0;
            // Different increments tell the wires apart: the deliberate Disconnect must add
            // nothing here, and the drop adds exactly 1.
            leaving.InterruptListener.Subscribe(_ => interrupts += 10);
            dropped.InterruptListener.Subscribe(_ => interrupts++);

            leaving.Disconnect().Subscribe(_ => disconnected++);
            LoadBalancingServer.Drop("dropped");
            Step(leaving, dropped);

            Assert.Equal(1, disconnected);
            Assert.Equal(1, interrupts);
            Assert.False(dropped.Connected);
        }

        [Fact]
        public void Reconnect_after_a_drop_emits_the_wire_back_in_its_room()
        {
            var room = Guid.NewGuid().ToString();
            var first = Joined("first", room);
            var second = Joined("second", room);
            LoadBalancingServer.Drop("second");
            // Stepping lets the drop reach the second wire before Reconnect is called.
            Step(second);

            Wire reconnected = null;
            second.Reconnect().Subscribe(w => reconnected = w);
            Step(second);
            // Subscribed after reconnecting, so only the event sent afterwards is counted.
            var atSecond = Received(second);
            first.Reliable(3, new byte[] { 7 });
            Step(first, second);

            Assert.Same(second, reconnected);
            Assert.Equal(new byte[] { 7 }, atSecond.Single().GetBytes());
        }

        [Fact]
        public void Reconnect_without_an_earlier_connection_fails()
        {
            var wire = new Wire(false, "nobody", "nobody");
            Exception error = null;

            // The error is checked right after Subscribe, with no Step, so the failure has to
            // arrive at once.
            wire.Reconnect().Subscribe(_ => { }, e => error = e);

            Assert.IsType<InvalidOperationException>(error);
        }
    }
}

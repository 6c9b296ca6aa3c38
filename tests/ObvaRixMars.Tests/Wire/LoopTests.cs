/*
 * Tests Loop, which runs its inserted actions in insertion order once per period while the player
 * loop steps, between Run and Stop. An exception thrown by an action is reported on Listener
 * without stopping the ticks.
 */
using System;
using UniRx;
using UnityEngine;
using Xunit;

namespace ObvaRix.Mars.Engine.Wire.Tests
{
    public class LoopTests
    {
        [Fact]
        public void Loop_runs_its_actions_in_order_on_every_tick_of_its_period_until_stopped()
        {
            var loop = new Loop(50);
            var order = "";
            loop.Insert(() => order += "a");
            loop.Insert(() => order += "b");

            loop.Run();
            // Frames of 16 ms, as the player runs them: a second holds 20 ticks of 50 ms.
            PlayerLoop.StepFor(1f, 0.016f);
            loop.Stop();
            var ran = order.Length;
            PlayerLoop.StepFor(0.5f, 0.025f);

            // Each tick appends two letters, so ran / 2 is the tick count: 1 s at 50 ms is 20
            // ticks, and 19 allows for frame rounding at 16 ms.
            Assert.InRange(ran / 2, 19, 20);
            Assert.Equal(ran, order.Length);
            // Removing every "ab" leaves nothing only if each tick ran a and then b.
            Assert.Equal("", order.Replace("ab", ""));
        }

        [Fact]
        public void An_action_that_throws_is_reported_on_Listener_while_the_ticks_go_on()
        {
            var loop = new Loop(50);
            var ticks = 0;
            Exception error = null;
            loop.Listener.Subscribe(_ => { }, e => error = e);
            loop.Insert(() =>
            {
                if (ticks++ == 0) throw new InvalidOperationException();
            });

            loop.Run();
            PlayerLoop.StepFor(0.5f, 0.025f);
            loop.Stop();

            Assert.IsType<InvalidOperationException>(error);
            Assert.True(ticks >= 5);
        }
    }
}

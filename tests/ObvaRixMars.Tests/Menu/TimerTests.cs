/*
 * Drives TimerBehaviour through a countdown. StartTimer takes a duration in milliseconds and a
 * formatter for the time left. It writes the formatted time into the Text held in its private
 * timerText field and returns a stream that emits when the time is up. Both tests count those
 * emissions.
 */
using System.Reflection;
using ObvaRix.Mars.Scenes.Menu;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Menu
{
    public class TimerTests
    {
        [Fact]
        public void Timer_counts_down_a_second_a_tick_and_ends_when_the_time_is_up()
        {
            var go = new GameObject("timer");
            var text = go.AddComponent<Text>();
            var timer = go.AddComponent<TimerBehaviour>();
            // timerText is private, so the Text component is set through reflection before the
            // timer starts.
            typeof(TimerBehaviour).GetField("timerText", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(timer, text);
            var ended = 0;

            // 3000 ms is shown as whole seconds: 3000 / 1000 gives "3" at once, before any frame
            // runs.
            timer.StartTimer(3000, left => (left / 1000).ToString()).Subscribe(_ => ended++);
            Assert.Equal("3", text.text);
            PlayerLoop.StepFor(1.05f, 0.05f);
            Assert.Equal("2", text.text);
            PlayerLoop.StepFor(1f, 0.05f);
            Assert.Equal("1", text.text);
            Assert.Equal(0, ended);
            PlayerLoop.StepFor(1f, 0.05f);
            Assert.Equal(1, ended);
            // After the end, the text keeps the last value it showed, "1", instead of moving on to
            // "0".
            Assert.Equal("1", text.text);
            Object.Destroy(go);
        }

        [Fact]
        public void A_timer_started_with_no_time_left_ends_at_once()
        {
            var timer = new GameObject("timer").AddComponent<TimerBehaviour>();
            var ended = 0;

            timer.StartTimer(0, left => left.ToString()).Subscribe(_ => ended++);

            Assert.Equal(1, ended);
            Object.Destroy(timer.gameObject);
        }
    }
}

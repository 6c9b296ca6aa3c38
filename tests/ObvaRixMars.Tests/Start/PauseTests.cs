/*
 * Pauses and resumes the player while a NotificationsBehaviour is alive. It expects a scheduled
 * notification titled "The Last Stand" while paused and an empty schedule after resuming.
 */
using ObvaRix.Mars.Scenes.SharedElements;
using UnityEngine;
using UTNotifications;
using Xunit;

namespace ObvaRix.Mars.Scenes.Root.Tests
{
    public class PauseTests
    {
        [Fact]
        public void Reminders_are_scheduled_while_the_app_is_paused_and_cancelled_when_it_comes_back()
        {
            var notifications = new GameObject("Notifications").AddComponent<NotificationsBehaviour>();
            // One frame runs so the behaviour is set up before the pause.
            PlayerLoop.Step(0.02f);

            PlayerLoop.Pause(true);
            Assert.Contains(Manager.Instance.Scheduled, n => n.Title == "The Last Stand");

            PlayerLoop.Pause(false);
            Assert.Empty(Manager.Instance.Scheduled);
            Object.Destroy(notifications.gameObject);
        }
    }
}

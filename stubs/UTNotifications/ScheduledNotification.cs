// Part of the UTNotifications stand-in: a notification as Manager.ScheduleNotification recorded it.
namespace UTNotifications
{
    public sealed class ScheduledNotification
    {
        public ScheduledNotification(int id, int triggerInSeconds, string title, string text, int badgeNumber)
        {
            Id = id;
            TriggerInSeconds = triggerInSeconds;
            Title = title;
            Text = text;
            BadgeNumber = badgeNumber;
        }

        public int Id { get; }

        public int TriggerInSeconds { get; }

        public string Title { get; }

        public string Text { get; }

        public int BadgeNumber { get; }
    }
}

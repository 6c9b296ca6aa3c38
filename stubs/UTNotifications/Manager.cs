// Stand-in of UTNotifications' Manager (notifications stand-in): scheduled notifications are recorded
// in Scheduled, in the order given, and never shown; the badge number is kept.
using System.Collections.Generic;

namespace UTNotifications
{
    public sealed class Manager
    {
        public static Manager Instance { get; } = new Manager();

        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialized { get; private set; }

        public int Badge { get; private set; }

        public void Initialize()
        {
            Initialized = true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled.Add(new ScheduledNotification(id, triggerInSeconds, title, text, badgeNumber));
        }

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
        }

        public void SetBadge(int badgeNumber)
        {
            Badge = badgeNumber;
        }
    }
}

namespace ObvaRix.Mars.Analytics
{
    public static class SingleAnalyticEventsExtensions
    {
        /// <summary>
        /// The name sent each time the event happens.
        /// </summary>
        public static string GetRegularEventName(this SingleAnalyticEvents eventItem)
        {
            return eventItem.ToString();
        }

        /// <summary>
        /// The name sent only the first time, so that it counts players rather than events.
        /// </summary>
        public static string GetSingleEventName(this SingleAnalyticEvents eventItem)
        {
            return "First" + eventItem;
        }
    }
}

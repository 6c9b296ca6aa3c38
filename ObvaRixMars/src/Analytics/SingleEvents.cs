/*
 * Keeps which one-time analytics events have been sent, as a JSON array under "events". The array
 * stays null until the first AddEvent. Each add rebuilds the array with the new event appended,
 * and SaveEventsAsSent writes this whole object back to PrefsStorage.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Analytics
{
    public class SingleEvents : IJsonSerializable
    {
        [JsonProperty("events")]
        private SingleAnalyticEvents[] events;

        public bool Contains(SingleAnalyticEvents eventItem)
        {
            return events != null && events.Contains(eventItem);
        }

        public void AddEvent(SingleAnalyticEvents eventItem)
        {
            // Duplicates are ignored, so each event appears at most once.
            if (Contains(eventItem)) return;

            var list = events != null ? events.ToList() : new List<SingleAnalyticEvents>();
            list.Add(eventItem);
            events = list.ToArray();
        }

        public void SaveEventsAsSent() 
        {
            PrefsStorage.Instance.SendedSingleEvents = this;
        }
    }
}

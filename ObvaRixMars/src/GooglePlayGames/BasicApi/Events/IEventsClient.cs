namespace GooglePlayGames.BasicApi.Events
{
	using System.Collections.Generic;
	using GooglePlayGames.BasicApi;
	using System;

	/// <summary>
	/// Client for Play Games events. Fetch results come back through callbacks with a
	/// ResponseStatus, not as return values. IncrementEvent takes a uint, so a negative step cannot
	/// be passed.
	/// </summary>
	public interface IEventsClient
	{
		/// <summary>
        /// Fetches all events visible to this player. Note that because quests are based on
        /// events, the ids of events visible to this player can indicate what quests this
        /// player has access to.
        ///
        /// To find events that are important to this player, filter the event list by id and
        /// check for the events that correspond to the quests that the player has accepted.
        /// </summary>
        /// <param name="source">The source from which to load the events.</param>
        /// <param name="callback">A callback used to return the results.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetch the event with the given id. Note that because quests are based on
        /// events, the id of an event can be used to look for quests associated to
        /// the event.
        /// </summary>
        /// <param name="source">The source from which to load the events.</param>
        /// <param name="eventId">The id of the event to be fetched.</param>
        /// <param name="callback">The callback that will the result.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// A convenience function to increment the given event by specified amount.  
        /// It is equivalent of calling EventsClient.EventBuilder.Incr
        ///  </summary>
        /// <param name='eventId'>
        /// The eventID that is to be incremented.
        /// </param>
        /// <param name='stepsToIncrement'>
        /// Number of steps to increment the given eventId.
        /// </param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// The event visibility determines if the event appears in the default events
	/// list when fetching all events. Hidden events are not normally shown in the
	/// UI since they may be sensitive. However, they count towards quest
	/// requirements even if they are hidden.
	/// </summary>
	public enum EventVisibility
	{
		/// <summary>
		/// A hidden event. These are not visible in the UI by default. This is useful
		/// in quests, when the game wants to hide the event until some other secret
		/// criterion is met.
		/// </summary>
		Hidden = 1,

		/// <summary>
		/// Revealed events are the normally visible in the UI. However the game still
		/// has the option of not always displaying them.
		/// </summary>
		Revealed = 2
	}
}

/*
 * Delegate for reporting a double progress value for a string id, answered through an Action<bool>
 * callback.
 */
namespace GooglePlayGames
{
	using System;

	internal delegate void ReportProgress(
       string id,
       double progress,
       Action<bool> callback);
}

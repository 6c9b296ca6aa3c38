/*
 * Authorized GET to /leaderboard/count whose response is read as an int.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard
{
	[Path("/leaderboard/count")]
	[Emits(typeof(int))]
	public class GetLeaderboardCount : BaseAuthorizedRequest
	{
		protected override string Method => "GET";
	}
}

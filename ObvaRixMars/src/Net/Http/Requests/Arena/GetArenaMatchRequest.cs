/*
 * Authorized GET to /v1/arena/match whose response is read as a string; the match time, start time
 * and player limit go out as query parameters.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Arena
{
	[Path("/v1/arena/match")]
	[Emits(typeof(string))]
	public class GetArenaMatchRequest : BaseAuthorizedRequest
	{
		private readonly long matchMillis;
		private readonly long startMillis;
		private readonly int maxPlayers;

		public GetArenaMatchRequest(long matchMillis = 0, long startMillis = 0, int maxPlayers = 0)
		{
			this.matchMillis = matchMillis;
			this.startMillis = startMillis;
			this.maxPlayers = maxPlayers;
		}

		protected override string Method => "GET";

		protected override Dictionary<string, string> QueryVariables
		{
			get
			{
				var variables = new Dictionary<string, string>();

				// Zero means unset, and each value is added only when non-zero. For example, new
				// GetArenaMatchRequest() sends no query, while (5000, 0, 8) sends
				// match_time_msec=5000 and players_max_count=8.
				if (matchMillis != 0)
				{
					variables.Add("match_time_msec", matchMillis.ToString());
				}

				if (startMillis != 0)
				{
					variables.Add("start_time_msec", startMillis.ToString());
				}

				if (maxPlayers != 0)
				{
					variables.Add("players_max_count", maxPlayers.ToString());
				}

				return variables;
			}
		}
	}
}

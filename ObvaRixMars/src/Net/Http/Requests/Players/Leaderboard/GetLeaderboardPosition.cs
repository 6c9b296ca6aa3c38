/*
 * Authorized GET of /leaderboard/position, returned as a PlayerPositionDef. The optional path,
 * period and country filters become query parameters only when present.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard
{
	[Path("/leaderboard/position")]
	[Emits(typeof(PlayerPositionDef))]
	public class GetLeaderboardPosition : BaseAuthorizedRequest
	{
		private const string ParametrKey = "path";
		private const string PeriodKey = "period";
		private const string CountryKey = "byCountry";

		private readonly string parametr;
		private readonly long period;
		private readonly bool country;

		protected override string Method => "GET";

		public GetLeaderboardPosition(bool country = false, long? period = null, string parametr = null)
		{
			this.parametr = parametr;
			// A null period becomes 0, and a zero period is left out of the query.
			this.period = period ?? 0;
			this.country = country;
		}

		protected override Dictionary<string, string> QueryVariables
		{
			get
			{
				var queryVariables = base.QueryVariables ?? new Dictionary<string, string>();
				if (!string.IsNullOrEmpty(parametr))
				{
					queryVariables.Add(ParametrKey, parametr);
				}

				if (period != 0)
				{
					queryVariables.Add(PeriodKey, period.ToString());
				}

				// byCountry is sent only when true, lowercased to "true"; false sends nothing
				// rather than "false". With all defaults, the query holds only what the base
				// supplies.
				if (country)
				{
					queryVariables.Add(CountryKey, country.ToString().ToLower());
				}

				return queryVariables;
			}
		}
	}
}

/*
 * Authorized GET of one leaderboard page, returned as LeaderboardPlayersDef. limit and from are
 * always sent, while path, period and byCountry are added only when set.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard
{
	[Path("/leaderboard")]
	[Emits(typeof(LeaderboardPlayersDef))]
	public class GetLeaderboardPlayer : BaseAuthorizedRequest
	{
		private const string ParametrKey = "path";
		private const string LimitKey = "limit";
		private const string FromKey = "from";
		private const string PeriodKey = "period";
		private const string CountryKey = "byCountry";

		private readonly string parametr;
		private readonly int limit;
		private readonly int from;
		private readonly long period;
		private readonly bool country;

		protected override string Method => "GET";

		public GetLeaderboardPlayer(int limit, int from, bool country = false, long? period = null, string parametr = null)
		{
			this.parametr = parametr;
			this.limit = limit;
			this.from = from;
			// A null period is stored as 0, which the query builder treats as absent.
			this.period = period ?? 0;
			this.country = country;
		}

		protected override Dictionary<string, string> QueryVariables
		{
			get
			{
				var queryVariables = base.QueryVariables ?? new Dictionary<string, string>();
				queryVariables.Add(LimitKey, limit.ToString());
				queryVariables.Add(FromKey, from.ToString());

				// For example, (20, 40, true) yields limit=20, from=40 and byCountry=True, with no
				// path or period.
				if (!string.IsNullOrEmpty(parametr))
				{
					queryVariables.Add(ParametrKey, parametr);
				}

				if (period != 0)
				{
					queryVariables.Add(PeriodKey, period.ToString());
				}

				if (country)
				{
					// bool.ToString gives "True" here, whereas the position request lowercases it
					// to "true".
					queryVariables.Add(CountryKey, country.ToString());
				}

				return queryVariables;
			}
		}
	}
}

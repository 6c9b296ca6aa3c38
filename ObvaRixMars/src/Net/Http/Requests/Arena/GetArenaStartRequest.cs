/*
 * Authorized GET to /v1/arena/{id}/start, with the arena id filling the {id} path slot and a Hive
 * emitted as the result.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Arena
{
	[Path("/v1/arena/{id}/start")]
	[Emits(typeof(Hive))]
	public class GetArenaStartRequest : BaseAuthorizedRequest
	{
		private readonly string arenaId;
		private readonly int dummiesCount;

		public GetArenaStartRequest(string arenaId, int dummiesCount = 0)
		{
			this.arenaId = arenaId;
			this.dummiesCount = dummiesCount;
		}

		protected override string Method => "GET";

		protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
		{
			{"id", arenaId}
		};

		/// <summary>
		/// dummies_count is always sent, even at its default 0, unlike the optional arena match
		/// parameters.
		/// </summary>
		protected override Dictionary<string, string> QueryVariables => new Dictionary<string, string>
		{
			{"dummies_count", dummiesCount.ToString()}
		};
	}
}

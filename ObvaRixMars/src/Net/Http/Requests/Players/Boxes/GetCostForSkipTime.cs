/*
 * Authorized GET on /box/{idx}/skip/cost that returns a SkipCostDef for the box index placed into
 * {idx}. It shares its path shape with the ad and hard skip requests.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
	[Path("/box/{idx}/skip/cost")]
	[Emits(typeof(SkipCostDef))]
	public class GetCostForSkipTime : BaseAuthorizedRequest
	{
		private const string BoxIdxKey = "idx";

		private readonly string boxIdx;

		public GetCostForSkipTime(string boxIdx)
		{
			this.boxIdx = boxIdx;
		}

		protected override string Method => "GET";

		protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
		{
			{BoxIdxKey, boxIdx}
		};
	}
}

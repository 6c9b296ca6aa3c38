/*
 * Authorized GET on /box/{idx}/skip/hard, with the box index substituted for {idx} and an
 * OpenBoxDef expected. It differs from the ad variant only in the last path segment.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
	[Path("/box/{idx}/skip/hard")]
	[Emits(typeof(OpenBoxDef))]
	public class GetBoxSkipTimeByHard : BaseAuthorizedRequest
	{
		private const string BoxIdxKey = "idx";

		private readonly string boxIdx;

		public GetBoxSkipTimeByHard(string boxIdx)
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

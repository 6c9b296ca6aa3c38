/*
 * Authorized GET on /box/{idx}/open that puts the given box index string into {idx} and expects an
 * OpenBoxDef, the same response type as both skip requests.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
	[Path("/box/{idx}/open")]
	[Emits(typeof(OpenBoxDef))]
	public class GetOpenBoxRequest : BaseAuthorizedRequest
	{
		private const string BoxIdxKey = "idx";

		private readonly string boxIdx;

		public GetOpenBoxRequest(string boxIdx)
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

/*
 * Authorized GET on /box/{idx}/tap for one box index, expecting a Meta AuthResult. BoxIdxKey names
 * the path placeholder, so the two must stay in step.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
	[Path("/box/{idx}/tap")]
	[Emits(typeof(AuthResult))]
	public class GetBoxTapRequest : BaseAuthorizedRequest
	{
		private const string BoxIdxKey = "idx";

		private readonly string boxIdx;

		public GetBoxTapRequest(string boxIdx)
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

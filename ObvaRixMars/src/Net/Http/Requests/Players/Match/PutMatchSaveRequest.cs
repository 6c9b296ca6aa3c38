/*
 * PUTs a match save, serialized once to a JSON string in the constructor, to /player/match/save
 * and expects a MachSaveDef in return.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Players.Match;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Match
{
	[Path("/player/match/save")]
	[Emits(typeof(MachSaveDef))]
	public class PutMatchSaveRequest : PayloadAuthorizedRequest
	{
		public PutMatchSaveRequest(MatchSaveForward matchSave) : base(Json.AsJsonString(matchSave))
		{
		}

		protected override string Method => "PUT";
		protected override string MimeType => "application/json";
	}
}

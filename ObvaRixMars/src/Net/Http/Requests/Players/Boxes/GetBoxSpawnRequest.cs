/*
 * Parameterless authorized GET to /box/spawn, answered with a Meta AuthResult.
 */
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Boxes
{
	[Path("/box/spawn")]
	[Emits(typeof(AuthResult))]
	public class GetBoxSpawnRequest : BaseAuthorizedRequest
	{
		protected override string Method => "GET";
	}
}

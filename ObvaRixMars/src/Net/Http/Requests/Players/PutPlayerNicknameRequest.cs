/*
 * Sends the nickname body as JSON through an authorized PUT to /player/nickname, serializing it
 * once in the constructor, and expects a PlayerNickNameUpdatedDef back.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
	[Path("/player/nickname")]
	[Emits(typeof(PlayerNickNameUpdatedDef))]
	public class PutPlayerNicknameRequest : PayloadAuthorizedRequest
	{
		public PutPlayerNicknameRequest(PlayerNickNameDef playerNickName) : base(Json.AsJsonString(playerNickName))
		{
		}

		protected override string Method => "PUT";
		protected override string MimeType => "application/json";
	}
}

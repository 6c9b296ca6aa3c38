/*
 * Authorized GET on /player/card/{id}/upgrade for the given card id, expecting a Meta AuthResult.
 * CardIdKey must equal the {id} placeholder in the Path attribute for substitution to work.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Cards
{
	[Path("/player/card/{id}/upgrade")]
	[Emits(typeof(AuthResult))]
	public class GetCardUpdateRequest : BaseAuthorizedRequest
	{
		private const string CardIdKey = "id";

		private readonly string cardId;

		public GetCardUpdateRequest(string cardId)
		{
			this.cardId = cardId;
		}

		protected override string Method => "GET";

		protected override Dictionary<string, string> PathVariables => new Dictionary<string, string>
		{
			{CardIdKey, cardId}
		};
	}
}

/*
 * Sends a BaseAuthorizedRequest GET to /party/invites/{id}/unconfirm for the party id given at
 * construction, tagged to emit SimplePartyInvate like the offer request.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
  [Path("/party/invites/{id}/unconfirm")]
  [Emits(typeof(SimplePartyInvate))]
  public class GetPartyInvitesUnconfirmRequest : BaseAuthorizedRequest
  {
    private const string PartyIdKey = "id";
    private readonly string partyId;

    public GetPartyInvitesUnconfirmRequest(string partyId)
    {
      this.partyId = partyId;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // PartyIdKey matches the {id} placeholder in Path; a new dictionary is built on each read.
      get { return new Dictionary<string, string> { { PartyIdKey, partyId } }; }
    }
  }
}

/*
 * Sends a BaseAuthorizedRequest DELETE to /party/invites/{id}, filling the id segment from the
 * party id given at construction, tagged to emit PartyInvite.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
  [Path("/party/invites/{id}")]
  [Emits(typeof(PartyInvite))]
  public class DeletePartyInvitesRequest : BaseAuthorizedRequest
  {
    private const string PartyIdKey = "id";
    private readonly string partyId;

    public DeletePartyInvitesRequest(string partyId)
    {
      this.partyId = partyId;
    }

    protected override string Method
    {
      get { return "DELETE"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // PartyIdKey matches the {id} placeholder in Path; a new dictionary is built on each read.
      get { return new Dictionary<string, string> { { PartyIdKey, partyId } }; }
    }
  }
}

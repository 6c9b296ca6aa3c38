/*
 * Sends a BaseAuthorizedRequest GET to /party/invites/{id}, the same route
 * DeletePartyInvitesRequest uses but with GET, tagged to emit InvateStatus.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
  [Path("/party/invites/{id}")]
  [Emits(typeof(InvateStatus))]
  public class GetInviteRequest : BaseAuthorizedRequest
  {
    private const string PartyIdKey = "id";
    private readonly string partyId;

    public GetInviteRequest(string partyId)
    {
      this.partyId = partyId;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // PartyIdKey matches the {id} placeholder in Path; the dictionary is rebuilt on each read.
      get { return new Dictionary<string, string> { { PartyIdKey, partyId } }; }
    }
  }
}

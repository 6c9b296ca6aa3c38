/*
 * Describes a BaseAuthorizedRequest GET to /party/invites with no path, query or body values,
 * tagged to emit PartyInvates.
 */
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends.Parties
{
    [Path("/party/invites")]
    [Emits(typeof(PartyInvates))]
    public class GetPartyInvitesRequest : BaseAuthorizedRequest
    {
        protected override string Method => "GET";
    }
}

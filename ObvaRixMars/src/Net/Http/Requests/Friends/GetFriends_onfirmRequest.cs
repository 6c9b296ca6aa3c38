/*
 * Sends a BaseAuthorizedRequest GET to /friends/invites/{id}/confirm for the invite id given at
 * construction, tagged to emit InviteStatus; it differs from GetFriendsUnconfirmRequest only in
 * its route.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends/invites/{id}/confirm")]
  [Emits(typeof(InviteStatus))]
  public class GetFriendsСonfirmRequest : BaseAuthorizedRequest
  {
    private const string InvateIdKey = "id";
    private readonly string invateId;

    public GetFriendsСonfirmRequest(string invateId)
    {
      this.invateId = invateId;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // InvateIdKey matches the {id} placeholder in Path; the dictionary is rebuilt on each read.
      get { return new Dictionary<string, string> { { InvateIdKey, invateId } }; }
    }
  }
}

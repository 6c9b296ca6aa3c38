/*
 * Sends a BaseAuthorizedRequest GET to /friends/invites/{id}/unconfirm for the invite id given at
 * construction, tagged to emit InviteStatus.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends/invites/{id}/unconfirm")]
  [Emits(typeof(InviteStatus))]
  public class GetFriendsUnconfirmRequest : BaseAuthorizedRequest
  {
    private const string InvateIdKey = "id";
    private readonly string invateId;

    public GetFriendsUnconfirmRequest(string invateId)
    {
      this.invateId = invateId;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // InvateIdKey matches the {id} placeholder in Path; a new dictionary is built on each read.
      get { return new Dictionary<string, string> { { InvateIdKey, invateId } }; }
    }
  }
}

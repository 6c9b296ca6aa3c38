/*
 * Sends a BaseAuthorizedRequest DELETE to /friends/invites/{id}, taking the id from the invite id
 * passed in, tagged to emit InviteStatus.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends/invites/{id}")]
  [Emits(typeof(InviteStatus))]
  public class DeleteFriendsInviteRequest : BaseAuthorizedRequest
  {
    private const string InvateIdKey = "id";
    private readonly string invateId;

    public DeleteFriendsInviteRequest(string invateId)
    {
      this.invateId = invateId;
    }

    protected override string Method
    {
      get { return "DELETE"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // InvateIdKey matches the {id} placeholder in Path; the dictionary is rebuilt on each read.
      get { return new Dictionary<string, string> { { InvateIdKey, invateId } }; }
    }
  }
}

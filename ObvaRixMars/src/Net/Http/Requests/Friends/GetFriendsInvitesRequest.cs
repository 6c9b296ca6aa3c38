/*
 * Describes a BaseAuthorizedRequest GET to /friends/invites with no path, query or body values,
 * tagged to emit Invites.
 */
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends/invites")]
  [Emits(typeof(Invites))]
  public class GetFriendsInvitesRequest : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

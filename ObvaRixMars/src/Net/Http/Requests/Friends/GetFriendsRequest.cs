/*
 * Describes a BaseAuthorizedRequest GET to /friends with no path, query or body values, tagged to
 * emit GetFriends.
 */
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends")]
  [Emits(typeof(GetFriends))]
  public class GetFriendsRequest : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

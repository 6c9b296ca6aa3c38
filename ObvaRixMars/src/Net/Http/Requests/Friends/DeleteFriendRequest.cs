/*
 * Sends a BaseAuthorizedRequest DELETE to /friends/{id}, filling the id segment from the user id
 * given at construction; the response is tagged as DeletedFriend.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends/{id}")]
  [Emits(typeof(DeletedFriend))]
  public class DeleteFriendRequest : BaseAuthorizedRequest
  {
    private const string UserIdKey = "id";
    private readonly string userId;

    public DeleteFriendRequest(string userId)
    {
      this.userId = userId;
    }

    protected override Dictionary<string, string> PathVariables
    {
      // Built anew on each read; UserIdKey matches the {id} placeholder in the Path attribute.
      get { return new Dictionary<string, string> { { UserIdKey, userId } }; }
    }

    protected override string Method
    {
      get { return "DELETE"; }
    }
  }
}

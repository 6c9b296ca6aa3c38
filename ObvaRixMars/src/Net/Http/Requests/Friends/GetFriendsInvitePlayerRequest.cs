/*
 * Sends a BaseAuthorizedRequest GET to /friends/invites/offer/{code}, substituting the player code
 * given at construction, tagged to emit InviteResult.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Friends
{
  [Path("/friends/invites/offer/{code}")]
  [Emits(typeof(InviteResult))]
  public class GetFriendsInvitePlayerRequest : BaseAuthorizedRequest
  {
    private const string CodeKey = "code";
    private readonly string playerCode;

    public GetFriendsInvitePlayerRequest(string playerCode)
    {
      this.playerCode = playerCode;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      // CodeKey must stay equal to the {code} placeholder name in Path; the dictionary is rebuilt
      // on each read.
      get { return new Dictionary<string, string> { { CodeKey, playerCode } }; }
    }
  }
}

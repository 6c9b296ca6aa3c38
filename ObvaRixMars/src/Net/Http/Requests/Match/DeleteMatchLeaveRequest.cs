/*
 * Sends a BaseAuthorizedRequest DELETE to the match leave route, passing the match id as the
 * matchId query value rather than as a path segment, with void as its Emits type.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
  [Path("match/leave")]
  [Emits(typeof(void))]
  public class DeleteMatchLeaveRequest : BaseAuthorizedRequest
  {
    private readonly string matchId;

    public DeleteMatchLeaveRequest(string matchId)
    {
      this.matchId = matchId;
    }

    protected override Dictionary<string, string> QueryVariables
    {
      get { return new Dictionary<string, string> { { "matchId", matchId } }; }
    }

    protected override string Method
    {
      get { return "DELETE"; }
    }
  }
}

/*
 * Sends a BaseAuthorizedRequest GET to /match/state/{id} with the match id given at construction
 * as the id segment, tagged to emit a string.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
  [Path("/match/state/{id}")]
  [Emits(typeof(string))]
  public class GetReadyMatchRequest : BaseAuthorizedRequest
  {
    private readonly string matchId;

    public GetReadyMatchRequest(string matchId)
    {
      this.matchId = matchId;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      get { return new Dictionary<string, string> { { "id", matchId } }; }
    }
  }
}

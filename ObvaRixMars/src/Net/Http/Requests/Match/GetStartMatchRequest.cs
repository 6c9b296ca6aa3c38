/*
 * Sends a BaseAuthorizedRequest GET to /match/start/{id} with the match id given at construction
 * as the id segment, tagged to emit a string.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
  [Path("/match/start/{id}")]
  [Emits(typeof(string))]
  public class GetStartMatchRequest : BaseAuthorizedRequest
  {
    private readonly string matchId;

    public GetStartMatchRequest(string matchId)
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

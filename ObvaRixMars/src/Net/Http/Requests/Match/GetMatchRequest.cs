/*
 * Sends a BaseAuthorizedRequest GET to /match/{id} with the arena id given at construction as the
 * id segment; the response is tagged as a plain string.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
  [Path("/match/{id}")]
  [Emits(typeof(string))]
  public class GetMatchRequest : BaseAuthorizedRequest
  {
    private readonly string arenaId;

    public GetMatchRequest(string arenaId)
    {
      this.arenaId = arenaId;
    }

    protected override string Method
    {
      get { return "GET"; }
    }

    protected override Dictionary<string, string> PathVariables
    {
      get { return new Dictionary<string, string> { { "id", arenaId } }; }
    }
  }
}

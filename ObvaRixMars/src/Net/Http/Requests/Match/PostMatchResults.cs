/*
 * Posts a caller-supplied byte array as the body of a JSON POST to /match/results; building and
 * encoding that payload is left to the caller.
 */
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
  [Path("/match/results")]
  [Emits(typeof(string))]
  public class PostMatchResults : PayloadAuthorizedRequest
  {
    protected override string Method
    {
      get { return "POST"; }
    }

    protected override string MimeType
    {
      get { return "application/json"; }
    }

    public PostMatchResults(byte[] payloadBytes)
      : base(payloadBytes)
    {
    }
  }
}

/*
 * A GetHttpRequest to /settings/check_version that sends the version string given at construction
 * as the version query value, tagged to emit a string.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
  [Path("/settings/check_version")]
  [Emits(typeof(string))]
  public class GetVersionRequest : GetHttpRequest
  {
    private readonly string version;

    public GetVersionRequest(string v)
    {
      version = v;
    }

    protected override Dictionary<string, string> QueryVariables
    {
      get { return new Dictionary<string, string> { { "version", version } }; }
    }
  }
}

/*
 * Fetches the player config with a BaseAuthorizedRequest GET, adding a no-cache cache-control
 * header and, when a non-empty hash is known, an if-match header carrying it.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
  [Path("/player/config")]
  [Emits(typeof(ConfigDataDef))]
  public class GetPlayerConfig : BaseAuthorizedRequest
  {
    private const string CacheControl = "cache-control";
    private const string IfMatch = "if-match";
    private const string CacheControlValue = "no-cache";
    private readonly string hash;

    protected override string Method
    {
      get { return "GET"; }
    }

    public GetPlayerConfig(Account account, string hash)
      : base(account)
    {
      this.hash = hash;
    }

    protected override Dictionary<string, string> Headers
    {
      get
      {
        // Adds to the dictionary the base returns; Add throws if that dictionary already holds
        // either key.
        var result = base.Headers;
        result.Add(CacheControl, CacheControlValue);

        if (!hash.IsNullOrEmpty())
          result.Add(IfMatch, hash);

        return result;
      }
    }
  }
}

/*
 * Serializes a MatchRewardForAd with AsJsonString and posts it as the JSON body to
 * /match/results/ad, tagged to emit a string.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
  [Path("/match/results/ad")]
  [Emits(typeof(string))]
  public class PostMatchResultsAdRequest : PayloadAuthorizedRequest
  {
    protected override string Method
    {
      get { return "POST"; }
    }

    protected override string MimeType
    {
      get { return "application/json"; }
    }

    public PostMatchResultsAdRequest(MatchRewardForAd matchRewardForAd)
      : base(matchRewardForAd.AsJsonString())
    {
    }
  }
}

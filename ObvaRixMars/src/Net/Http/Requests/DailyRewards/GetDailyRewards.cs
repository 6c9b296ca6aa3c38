/*
 * Describes a BaseAuthorizedRequest GET to /gifts with no path, query or body values, tagged to
 * emit DailyRewardsDef.
 */
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
  [Path("/gifts")]
  [Emits(typeof(DailyRewardsDef))]
  public class GetDailyRewards : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

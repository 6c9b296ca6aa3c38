/*
 * Describes a BaseAuthorizedRequest GET to /gifts/use with no path, query or body values, tagged
 * to emit UseGiftDef.
 */
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
  [Path("/gifts/use")]
  [Emits(typeof(UseGiftDef))]
  public class GetUseRevard : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

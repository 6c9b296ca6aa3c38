/*
 * Describes a BaseAuthorizedRequest GET to the wheel twist route with no path, query or body
 * values, tagged to emit TwistWheelDef.
 */
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
  [Path("/gifts/wheel/twist")]
  [Emits(typeof(TwistWheelDef))]
  public class GetTwistWheel : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

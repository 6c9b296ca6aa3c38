/*
 * Serializes a TwistWheelDef with AsJsonString and posts it as the JSON body to the wheel reward
 * route, tagged to emit TwistWheelReward.
 */
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.DailyRewards
{
  [Path("/gifts/wheel/reward")]
  [Emits(typeof(TwistWheelReward))]
  public class PostWheelReward : PayloadAuthorizedRequest
  {
    /// <summary>
    /// The base receives only the serialized body, with no Account argument.
    /// </summary>
    public PostWheelReward(TwistWheelDef revard) : base(revard.AsJsonString())
    {
    }

    protected override string Method
    {
      get { return "POST"; }
    }

    protected override string MimeType
    {
      get { return "application/json"; }
    }
  }
}

/*
 * Describes a BaseAuthorizedRequest GET to /quest with no parameters, tagged to emit
 * QuestsDataDef.
 */
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Quests
{
  [Path("/quest")]
  [Emits(typeof(QuestsDataDef))]
  public class GetQuestsRequest : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

/*
 * Describes a BaseAuthorizedRequest GET to /player/reward with no path, query or body values,
 * tagged to emit QuestRevard.
 */
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Quests
{
  [Path("/player/reward")]
  [Emits(typeof(QuestRevard))]
  public class GetQuestRevard : BaseAuthorizedRequest
  {
    protected override string Method
    {
      get { return "GET"; }
    }
  }
}

/*
 * Requests the SettingsDef for one MatchMode through a GetHttpRequest to /settings, sending
 * mode.GetName() as the mode query value; a new dictionary is built on each read.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Scenes.Menu.Matching;

namespace ObvaRix.Mars.Net.Http.Requests.Settings
{
  [Path("/settings")]
  [Emits(typeof(SettingsDef))]
  public class GetSettingsRequest : GetHttpRequest
  {
    private readonly MatchMode mode;

    public GetSettingsRequest(MatchMode matchMode)
    {
      mode = matchMode;
    }

    protected override Dictionary<string, string> QueryVariables
    {
      get
      {
        var result = new Dictionary<string, string>();
        result.Add("mode", mode.GetName());

        return result;
      }
    }
  }
}

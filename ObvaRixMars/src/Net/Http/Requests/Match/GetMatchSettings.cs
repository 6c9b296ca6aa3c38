/*
 * Asks, through a BaseAuthorizedRequest GET to /match/settings, for the MatchSettingsDef of one
 * MatchMode, sent as the mode query value.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Scenes.Menu.Matching;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/settings")]
    [Emits(typeof(MatchSettingsDef))]
    public class GetMatchSettings : BaseAuthorizedRequest
    {
        private readonly MatchMode mode;

        public GetMatchSettings(MatchMode matchMode)
        {
            mode = matchMode;
        }

        protected override string Method => "GET";

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var result = new Dictionary<string, string>();
                // mode is rendered with GetName, the same form GetFindMatchRequest and
                // GetSettingsRequest send.
                result.Add("mode", mode.GetName());

                return result;
            }
        }
    }
}

/*
 * Builds a BaseAuthorizedRequest GET to /match/find whose query holds only the matchmaking
 * parameters that were set. Each int field is sent only when it is non-zero, mode is always sent
 * through GetName, and partyId is sent only when IsNullOrEmpty reports false; the response is
 * tagged as a string.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Scenes.Menu.Matching;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/find")]
    [Emits(typeof(string))]
    public class GetFindMatchRequest : BaseAuthorizedRequest
    {
        private readonly int dropTime;
        private readonly int queueTime;
        private readonly int matchTime;
        private readonly int dummies;
        private readonly int maxPlayers;
        private readonly int minPlayers;
        private readonly MatchMode mode;
        private readonly string partyId;

        /// <summary>
        /// Zero means leave the value out, so a zero can never be sent explicitly, while negative
        /// values are sent as they are.
        /// </summary>
        public GetFindMatchRequest(int dropTime, int queueTime, int matchTime, int dummies,
                                   int maxPlayers, int minPlayers, MatchMode mode, string partyId)
        {
            this.dropTime = dropTime;
            this.queueTime = queueTime;
            this.matchTime = matchTime;
            this.dummies = dummies;
            this.maxPlayers = maxPlayers;
            this.minPlayers = minPlayers;
            this.mode = mode;
            this.partyId = partyId;
        }

        protected override string Method => "GET";

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                // Example: dropTime 0, queueTime 30, matchTime 0, dummies 0, maxPlayers 4,
                // minPlayers 2 and no party give queueTime=30, maxPlayers=4, minPlayers=2 and
                // mode.
                var result = new Dictionary<string, string>();

                // dropTime goes out under the key startTime, not dropTime.
                if (dropTime != 0)
                    result.Add("startTime", dropTime.ToString());

                if (queueTime != 0)
                    result.Add("queueTime", queueTime.ToString());

                // matchTime is sent under the key searchTime.
                if (matchTime != 0)
                    result.Add("searchTime", matchTime.ToString());

                if (dummies != 0)
                    result.Add("dummies", dummies.ToString());

                if (maxPlayers != 0)
                    result.Add("maxPlayers", maxPlayers.ToString());

                if (minPlayers != 0)
                    result.Add("minPlayers", minPlayers.ToString());

                result.Add("mode", mode.GetName());

                if (!partyId.IsNullOrEmpty())
                    result.Add("partyId", partyId);

                return result;
            }
        }
    }
}

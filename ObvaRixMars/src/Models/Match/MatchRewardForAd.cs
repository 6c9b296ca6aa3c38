/*
 * Builds a match reward payload from a HiveResults. FromHiveResult copies its soft amount and
 * experience into a MatchRewardXpSoft and its hive id into MatchId, and Json.NET writes them as
 * "reward" and "matchId".
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Packets.Meta;

namespace ObvaRix.Mars.Models.Match
{
    public class MatchRewardForAd : IJsonSerializable
    {
        [JsonProperty("reward")]
        public MatchRewardXpSoft Reward { get; private set; }

        [JsonProperty("matchId")]
        public string MatchId { get; private set; }

        /// <summary>
        /// Private, so instances come only from FromHiveResult or from Json.NET, which can fall
        /// back to a non-public parameterless constructor.
        /// </summary>
        private MatchRewardForAd()
        {
        }

        public static MatchRewardForAd FromHiveResult(HiveResults results)
        {
            return new MatchRewardForAd
            {
                Reward = new MatchRewardXpSoft
                {
                    Soft = results.Soft,
                    Xp = results.Exp
                },
                MatchId = results.HiveId
            };
        }
    }
}

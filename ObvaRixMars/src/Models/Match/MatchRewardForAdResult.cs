/*
 * AuthResult carrying the additionalReward xp and soft amounts.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Match {
	public class MatchRewardForAdResult : AuthResult {
		[JsonProperty("additionalReward")]
		public MatchRewardXpSoft AdditionalReward { get; private set; }
	}
}

/*
 * Xp and soft amounts read from JSON.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Match {
	public class MatchRewardXpSoft : IJsonSerializable {
		[JsonProperty("xp")]
		public int Xp { get; set; }
		[JsonProperty("soft")]
		public int Soft { get; set; }
	}
}

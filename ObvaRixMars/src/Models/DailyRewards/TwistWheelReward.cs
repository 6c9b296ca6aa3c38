/*
 * AuthResult carrying the spin's reward amounts, the wheel item hit and the loot.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class TwistWheelReward : AuthResult {
		[JsonProperty("reward")]
		public WheelReward Reward { get; private set; }
		[JsonProperty("item")]
		public WheelItem Item { get; private set; }
		[JsonProperty("loot")]
		public LootDef Loot { get; private set; }
	}
}

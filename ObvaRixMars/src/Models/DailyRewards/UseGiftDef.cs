/*
 * AuthResult for using a gift: the "gift" payload lands in Reward and the "reward" amounts in
 * RevardSoftHard.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class UseGiftDef : AuthResult {
		[UsedImplicitly, JsonProperty("gift")]
		public InnerGift Reward { get; private set; }
		[JsonProperty("reward")]
		public WheelReward RevardSoftHard { get; private set; }

		private UseGiftDef() {
		}
	}
}

/*
 * Amounts from a spin or gift: a chest string plus hard and soft counts, which stay 0 when absent.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class WheelReward : IJsonSerializable {
		[JsonProperty("chest")]
		public string Chest { get; set; }
		[JsonProperty("hard")]
		public int Hard { get; set; }
		[JsonProperty("soft")]
		public int Soft { get; set; }
	}
}

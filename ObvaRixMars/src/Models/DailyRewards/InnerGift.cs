/*
 * Payload behind a gift: its id, its reward items and an eternal flag, all set from JSON.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class InnerGift : IJsonSerializable {
		[JsonProperty("id")]
		public int Id { get; private set; }
		[JsonProperty("items")]
		public GiftItemDef[] Items { get; private set; }
		[JsonProperty("eternal")]
		public bool Eternal { get; private set; }

		private InnerGift() {
		}
	}
}

/*
 * AuthResult that adds a loot field.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Shop {
	public class ShopBuyUpdatedDef : AuthResult {
		[JsonProperty("loot")]
		public LootDef Loot { get; private set; }
	}
}

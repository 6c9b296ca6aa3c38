/*
 * Purchase payload: only the receipt is serialized. The store Product stays local through
 * JsonIgnore.
 */
using Newtonsoft.Json;
using UnityEngine.Purchasing;

namespace ObvaRix.Mars.Models.Shop {
	public class BuyInAppItemDef : IJsonSerializable {
		public BuyInAppItemDef(string receipt, Product product) {
			Receipt = receipt;
			Product = product;
		}

		[JsonProperty("receipt")]
		public string Receipt { get; private set; }
		[JsonIgnore]
		public Product Product { get; private set; }
	}
}

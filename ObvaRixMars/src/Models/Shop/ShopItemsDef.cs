/*
 * Shop catalog from JSON. ShopElement groups products by type and orders each group by cost, then
 * amount. It wraps every product with its 1-based rank in a ShopElementIdentificator.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Shop {
	public class ShopItemsDef : IJsonSerializable {
		[JsonProperty("tokensSetRenewTimeLeft")]
		public long TokensSetRenewTimeLeft { get; private set; }

		[JsonProperty("items")]
		private IEnumerable<ShopProductDef> items { get; set; }

		[JsonIgnore]
		public ShopElementIdentificator[] ShopElement {
			// Rebuilt on every read, with groups in first-appearance order. Two chests costing 5
			// and 2 get levels 2 and 1.
			get {
				var shopElements = new List<ShopElementIdentificator>(items.Count());
				var groups = items.GroupBy(x => x.Type);
				foreach (var group in groups) {
					int placeInGroup = 1;
					foreach (var itemInGroup in
						group.OrderBy(x => x.Cost).ThenBy(x => x.Amount)) {
						shopElements.Add(new ShopElementIdentificator(itemInGroup, placeInGroup));
						placeInGroup++;
					}
				}

				return shopElements.ToArray();
			}
		}

		private ShopItemsDef() {
		}
	}

	public class ShopElementIdentificator {
		public readonly int Level;
		public readonly ShopProductDef Product;
		public ProductType ProductType => Product.Type;

		public ShopElementIdentificator(ShopProductDef product, int level) {
			Product = product;
			Level = level;
		}
	}
}

/*
 * One shop product from JSON. Type and Currency parse private strings on each read and throw for
 * unlisted names. Hit, BestPrice and Save come from fixed id tables.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Shop {
	public class ShopProductDef : IJsonSerializable {
		private static readonly string HitId = "hard4";
		private static readonly string BestPriceId = "hard6";

		private static readonly Dictionary<string, int> SaveIds = new Dictionary<string, int> {
			{"hard2", 30},
			{"hard3", 40},
			{"hard4", 50},
			{"hard5", 60},
			{"hard6", 80}
		};

		private ShopProductDef() {
		}

		[JsonProperty("id")]
		public string Id { get; private set; }
		[JsonProperty("item")]
		public string Item { get; private set; }
		[JsonProperty("currency")]
		private string ProductCurrency { get; set; }
		[JsonProperty("type")]
		private string Kind { get; set; }
		[JsonProperty("cost")]
		public float Cost { get; private set; }

		[JsonProperty("amount")]
		public int Amount { get; private set; }

		[JsonProperty("min_soft_per_chest")]
		public int MinSoftPerChest { get; private set; }

		[JsonProperty("max_soft_per_chest")]
		public int MaxSoftPerChest { get; private set; }

		[JsonProperty("pl_cards_per_chest")]
		public int PlCardsPerChest { get; private set; }

		[JsonProperty("guaranteed_uncommon")]
		public int GuaranteedUncommon { get; private set; }

		[JsonProperty("guaranteed_rare")]
		public int GuaranteedRare { get; private set; }

		public ProductType Type => ProductTypeExtensions.GetProductTypeFromString(Kind);
		public Currency Currency => CurrencyExtensions.GetCurrencyFromString(ProductCurrency);

		/// <summary>
		/// string.Contains tests whether Id occurs inside the constant, so Id "hard4" sets Hit and
		/// "hard6" sets BestPrice.
		/// </summary>
		public bool Hit => HitId.Contains(Id);
		public bool BestPrice => BestPriceId.Contains(Id);

		/// <summary>
		/// Unlisted ids leave res at 0. For example, "hard3" gives 40 and "hard1" gives 0.
		/// </summary>
		public int Save {
			get {
				int res;
				SaveIds.TryGetValue(Id, out res);
				return res;
			}
		}
	}
}

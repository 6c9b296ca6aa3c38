/*
 * Parses product type names such as "inapp" or "chest". The indexer throws KeyNotFoundException
 * for any unlisted name.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Models.Shop {
	public static class ProductTypeExtensions {
		private static readonly Dictionary<string, ProductType> namesDictionary = new Dictionary<string, ProductType> {
			{"currency", ProductType.Currency},
			{"inapp", ProductType.Inapp},
			{"consumable", ProductType.Consumable},
			{"chest", ProductType.Chest},
			{"token", ProductType.Token}
		};

		public static ProductType GetProductTypeFromString(string stringCardType) {
			return namesDictionary[stringCardType];
		}
	}
}

/*
 * Parses currency names and formats prices. The dictionary indexer throws KeyNotFoundException for
 * any name but "hard" and "real".
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Models.Shop {
	public static class CurrencyExtensions {
		private static readonly Dictionary<string, Currency> namesDictionary = new Dictionary<string, Currency> {
			{"hard", Currency.Hard},
			{"real", Currency.Real},
		};

		public static Currency GetCurrencyFromString(this string stringCardType) {
			return namesDictionary[stringCardType];
		}

		/// <summary>
		/// Uses the current culture. Hard gives a grouped whole number plus a space, so 1500
		/// becomes "1,500 " in en-US. Real gives "$" and two decimals, so 4.99 becomes "$4.99".
		/// </summary>
		public static string GetPriceLabel(this Currency currency, float priceValue) {
			string priceLabel = string.Empty;
			switch (currency) {
				case Currency.Hard:
					priceLabel = string.Format("{0:N0} ", priceValue);
					break;
				case Currency.Real:
					priceLabel = string.Format("${0:0.00}", priceValue);
					break;
				default:
					priceLabel = priceValue.ToString();
					break;
			}

			return priceLabel;
		}
	}
}

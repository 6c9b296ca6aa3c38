/*
 * Offers read from JSON arrive inside OffersWrapper's "offers" array. Each Offer keeps its
 * currency as the raw string. It converts that string on every read of Currency through
 * CurrencyExtensions, which throws for unlisted names. Start date, finish date and time left are
 * nullable, so missing values read as null. OfferContentItem pairs an item name with its count.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Shop {
	public class OffersWrapper : IJsonSerializable {
		[UsedImplicitly]
		private OffersWrapper() {
		}

		[JsonProperty("offers")]
		public Offer[] Offers { get; private set; }
	}

	public class Offer : IJsonSerializable {
		[JsonProperty("name")]
		public string Name { get; private set; }
		[JsonProperty("cohorts")]
		public List<string> Cohorts { get; private set; }
		[JsonProperty("durability")]
		public long Durability { get; private set; }
		[JsonProperty("repetition")]
		public int Repetition { get; private set; }
		[JsonProperty("cost")]
		public int Cost { get; private set; }
		[JsonProperty("currency")]
		private string CurrencyType { get; set; }

		public Currency Currency => CurrencyExtensions.GetCurrencyFromString(CurrencyType);

		[JsonProperty("items")]
		public OfferContentItem[] Items { get; private set; }
		[JsonProperty("startDate")]
		public DateTime? StartDate { get; private set; }
		[JsonProperty("finishDate")]
		public DateTime? FinishDate { get; private set; }
		[JsonProperty("timeLeft")]
		public long? TimeLeft { get; private set; }
		[JsonProperty("action")]
		public ActionDef Action { get; private set; }

		private Offer() {
		}

		public class OfferContentItem : IJsonSerializable {
			[JsonProperty("name")]
			public string Name { get; private set; }
			[JsonProperty("count")]
			public int Count { get; private set; }

			private OfferContentItem() {
			}
		}
	}
}

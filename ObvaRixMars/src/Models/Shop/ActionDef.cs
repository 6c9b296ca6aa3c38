/*
 * Shop action: name, product, cohorts, repetition and cost. Durability and time left are nullable,
 * so missing values read as null.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Shop {
	public class ActionDef : IJsonSerializable {
		[JsonProperty("name")]
		public string Name { get; private set; }
		[JsonProperty("product")]
		public string Product { get; private set; }
		[JsonProperty("cohorts")]
		public string[] Cohorts { get; private set; }
		[JsonProperty("durability")]
		public long? Durability { get; private set; }
		[JsonProperty("repetition")]
		public int Repetition { get; private set; }
		[JsonProperty("cost")]
		public int Cost { get; private set; }
		[JsonProperty("timeLeft")]
		public long? TimeLeft { get; private set; }
	}
}

/*
 * One reward entry: a name that picks the reward kind, a count, and a type string that chest
 * entries use to pick a box.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class GiftItemDef : IJsonSerializable {
		[JsonProperty("name")]
		public string Name { get; private set; }
		[JsonProperty("count")]
		public int Count { get; private set; }
		[JsonProperty("type")]
		public string Type { get; private set; }

		private GiftItemDef() {
		}
	}
}

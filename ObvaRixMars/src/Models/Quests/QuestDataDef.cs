/*
 * Quest definition read from JSON: its number, a type string, a count, and the gift items given as
 * its reward.
 */
using ObvaRix.Mars.Models.DailyRewards;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Quests
{
	public class QuestDataDef : IJsonSerializable
	{
		[JsonProperty("number")]
		public int Number { get; private set; }

		[JsonProperty("type")]
		public string Type { get; private set; }

		[JsonProperty("count")]
		public int Count { get; private set; }

		[JsonProperty("reward")]
		public GiftItemDef[] Reward { get; private set; }
	}
}

/*
 * Pairs a quest with a count and a jagged array of reward sets.
 */
using ObvaRix.Mars.Models.DailyRewards;
using Newtonsoft.Json;
using System.Linq;

namespace ObvaRix.Mars.Models.Quests
{
	public class QuestsDataDef : IJsonSerializable
	{
		[JsonProperty("quest")]
		public QuestDataDef Quest { get; private set; }

		[JsonProperty("reward")]
		public GiftItemDef[][] Reward { get; private set; }

		[JsonProperty("count")]
		public int Count { get; private set; }

		/// <summary>
		/// Yields the first reward set, or null when Reward is null or empty.
		/// </summary>
		public GiftItemDef[] ActualReward =>
			Reward == null || Reward.Length == 0 ? null : Reward.FirstOrDefault();
	}
}

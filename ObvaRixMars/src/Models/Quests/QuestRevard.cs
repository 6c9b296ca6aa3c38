/*
 * Meta.AuthResult response extended with an array of gift items from the "reward" field.
 */
using ObvaRix.Mars.Models.DailyRewards;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Quests
{
	public class QuestRevard : Meta.AuthResult
	{
		[JsonProperty("reward")]
		public GiftItemDef[] Reward { get; private set; }
	}
}

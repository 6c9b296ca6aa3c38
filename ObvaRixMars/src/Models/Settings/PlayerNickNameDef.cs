/*
 * Request body carrying a player nickname as the JSON "nickname" field.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerNickNameDef : IJsonSerializable
	{
		[JsonProperty("nickname")]
		public string Nickname { get; set; }
	}
}

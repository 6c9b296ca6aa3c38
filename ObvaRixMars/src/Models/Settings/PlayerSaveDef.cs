/*
 * Saved player profile: nickname, a skin id per body part, and the nested preferences, serialized
 * as JSON.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerSaveDef : IJsonSerializable
	{
		[JsonProperty("nickname")]
		public string Nickname { get; set; }

		[JsonProperty("bodySkin")]
		public string BodySkin { get; set; }

		[JsonProperty("headSkin")]
		public string HeadSkin { get; set; }

		[JsonProperty("legsSkin")]
		public string LegsSkin { get; set; }

		[JsonProperty("spraySkin")]
		public string SpraySkin { get; set; }

		[JsonProperty("backpackSkin")]
		public string BackpackSkin { get; set; }

		/// <summary>
		/// Unlike the other fields, a null suit skin is still written as an explicit JSON null,
		/// overriding the shared default of omitting nulls.
		/// </summary>
		[JsonProperty("suitSkin", NullValueHandling = NullValueHandling.Include)]
		public string SuitSkin { get; set; }

		[JsonProperty("settings")]
		public PlayerPreferencesDef Settings { get; set; }
	}
}

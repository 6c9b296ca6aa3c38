/*
 * Per-mode match setup read from JSON: player limits, start, search and wait times, dummy count,
 * online counts and a coefficient. AllMatchSettings keeps one set for Solo and one for Duo.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Scenes.Menu.Matching;

namespace ObvaRix.Mars.Models.Match {
	public class MatchSettingsDef : IJsonSerializable {
		private MatchSettingsDef() {
		}

		[JsonProperty("maxPlayers")]
		public int MaxPlayers { get; private set; }
		[JsonProperty("minPlayers")]
		public int MinPlayers { get; private set; }
		[JsonProperty("startTime")]
		public int StartTime { get; private set; }
		[JsonProperty("searchTime")]
		public int SearchTime { get; private set; }
		[JsonProperty("waitTime")]
		public int WaitTime { get; private set; }
		[JsonProperty("dummies")]
		public int Dummies { get; private set; }
		[JsonProperty("mode")]
		public string Mode { get; private set; }
		[JsonProperty("onlineCount")]
		public int OnlineCount { get; private set; }
		[JsonProperty("minOnlineCount")]
		public int MinOnlineCount { get; private set; }
		[JsonProperty("coefficient")]
		public float Coefficient { get; private set; }
	}

	public class AllMatchSettings {
		public MatchSettingsDef Solo { get; set; }
		public MatchSettingsDef Duo { get; set; }

		/// <summary>
		/// Solo returns Solo, and every other MatchMode value returns Duo. Either property is null
		/// until assigned.
		/// </summary>
		public MatchSettingsDef GetSettings(MatchMode mode) {
			return mode == MatchMode.Solo ? Solo : Duo;
		}
	}
}

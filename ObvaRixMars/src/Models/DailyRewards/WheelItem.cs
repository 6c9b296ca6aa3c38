/*
 * One wheel entry from JSON. Type is derived from the name on each read, and GetBoxType maps
 * fortune types to box types. DailyRewardsDef.WheelItems fills Level after loading.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;
using UnityBoxType = ObvaRix.Mars.Models.Meta.BoxType;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class WheelItem : IJsonSerializable {
		private const string Soft = "soft";
		private const string Hard = "hard";
		private const string Fortune1 = "fortune1";
		private const string Fortune2 = "fortune2";
		private const string Fortune3 = "fortune3";

		[JsonProperty("position")]
		public int Position { get; private set; }
		[JsonProperty("name")]
		public string Name { get; private set; }
		[JsonProperty("count")]
		public int Count { get; private set; }

		[JsonIgnore]
		public WheelItemType Type {
			get {
				WheelItemType type = WheelItemType.None;
				// Case-sensitive. A null, empty or other name yields None.
				if (!string.IsNullOrEmpty(Name)) {
					switch (Name) {
						case WheelItem.Soft:
							type = WheelItemType.Soft;
							break;
						case Hard:
							type = WheelItemType.Hard;
							break;
						case Fortune1:
							type = WheelItemType.Fortune1;
							break;
						case Fortune2:
							type = WheelItemType.Fortune2;
							break;
						case Fortune3:
							type = WheelItemType.Fortune3;
							break;
					}
				}

				return type;
			}
		}

		/// <summary>
		/// Not serialized, so it starts at 0. Only Hard and Soft entries are given ranks from 1
		/// upward.
		/// </summary>
		[JsonIgnore]
		public int Level { get; set; }
		/// <summary>
		/// Soft, Hard and None map to BoxType None.
		/// </summary>
		public UnityBoxType GetBoxType() {
			UnityBoxType type = UnityBoxType.None;
			switch (Type) {
				case WheelItemType.Fortune1:
					type = UnityBoxType.Fortune1;
					break;
				case WheelItemType.Fortune2:
					type = UnityBoxType.Fortune2;
					break;
				case WheelItemType.Fortune3:
					type = UnityBoxType.Fortune3;
					break;
			}

			return type;
		}

		public enum WheelItemType {
			None,
			Soft,
			Hard,
			Fortune1,
			Fortune2,
			Fortune3,
		}
	}
}

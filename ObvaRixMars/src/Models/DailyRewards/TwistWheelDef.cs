/*
 * Holds a wheel spin reply: reward amounts and the wheel item hit. The nested WheelItemLocal turns
 * its name into a WheelItem.WheelItemType using the outer class's name constants. GetWonText
 * builds the display text from that type.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class TwistWheelDef : IJsonSerializable {
		private const string Soft = "soft";
		private const string Hard = "hard";
		private const string Fortune1 = "fortune1";
		private const string Fortune2 = "fortune2";
		private const string Fortune3 = "fortune3";

		[JsonProperty("reward")]
		public WheelRewardLocal Reward { get; private set; }
		[JsonProperty("item")]
		public WheelItemLocal Item { get; private set; }

		/// <summary>
		/// Hard and Soft are nullable, so a field missing from the JSON stays null rather than 0.
		/// </summary>
		public class WheelRewardLocal : IJsonSerializable {
			[JsonProperty("chest")]
			public string Chest { get; set; }
			[JsonProperty("hard")]
			public int? Hard { get; set; }
			[JsonProperty("soft")]
			public int? Soft { get; set; }
		}

		public class WheelItemLocal {
			[JsonProperty("position")]
			public int Position { get; private set; }
			[JsonProperty("name")]
			public string Name { get; private set; }
			[JsonProperty("count")]
			public int? Count { get; private set; }
			[JsonProperty("probability")]
			public double[] Probability { get; private set; }

			/// <summary>
			/// A null Count shows as 0. A None type returns an empty string. Hard and soft show the
			/// formatted count plus an upper-cased label, and each fortune level shows its own
			/// label.
			/// </summary>
			public string GetWonText() {
				string str = string.Empty;
				switch (Type) {
					case WheelItem.WheelItemType.Hard:
						str = string.Format("{0} {1}", Mars.Settings.Strings.GetFormatedNumber(Count ?? 0), _.GetString("Gold").ToUpper());
						break;
					case WheelItem.WheelItemType.Soft:
						str = string.Format("{0} {1}", Mars.Settings.Strings.GetFormatedNumber(Count ?? 0), _.GetString("Bucks").ToUpper());
						break;
					case WheelItem.WheelItemType.Fortune1:
						str = _.GetString("Small lucky box").ToUpper();
						break;
					case WheelItem.WheelItemType.Fortune2:
						str = _.GetString("Medium lucky box").ToUpper();
						break;
					case WheelItem.WheelItemType.Fortune3:
						str = _.GetString("Large lucky box").ToUpper();
						break;
				}

				return str;
			}

			[JsonIgnore]
			public WheelItem.WheelItemType Type {
				get {
					WheelItem.WheelItemType type = WheelItem.WheelItemType.None;
					if (!string.IsNullOrEmpty(Name)) {
						switch (Name) {
							case TwistWheelDef.Soft:
								type = WheelItem.WheelItemType.Soft;
								break;
							case Hard:
								type = WheelItem.WheelItemType.Hard;
								break;
							case Fortune1:
								type = WheelItem.WheelItemType.Fortune1;
								break;
							case Fortune2:
								type = WheelItem.WheelItemType.Fortune2;
								break;
							case Fortune3:
								type = WheelItem.WheelItemType.Fortune3;
								break;
						}
					}

					return type;
				}
			}
		}
	}
}

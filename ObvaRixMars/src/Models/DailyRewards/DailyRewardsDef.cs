/*
 * Holds daily rewards data read from JSON: gifts, an open date, a remaining time and a wheel.
 * WheelItems writes each Hard or Soft entry's rank into Level, then returns the same array.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.DailyRewards {
	public class DailyRewardsDef : IJsonSerializable {
		[JsonProperty("gifts")]
		public GiftDef[] GiftDefs { get; private set; }

		[JsonProperty("openDate")]
		public DateTime OpenDate { get; private set; }

		[JsonProperty("leftTime")]
		public long LeftTime { get; private set; }

		[JsonProperty("wheel")]
		private WheelItem[] Wheel { get; set; }

		public WheelItem[] WheelItems {
			get {
				// This runs only while every Level is 0, so ranks are written once. Soft counts
				// 100, 500 and 200 get levels 1, 3 and 2.
				if (Wheel != null && Wheel.All(x => x.Level == 0)) {
					var groupByTypes = Wheel.GroupBy(x => x.Type);
					foreach (var groupByType in groupByTypes.Where(
							x => x.Key == WheelItem.WheelItemType.Hard || x.Key == WheelItem.WheelItemType.Soft)) {
						var placeInGroup = 1;
						foreach (var itemInGroup in groupByType.OrderBy(x => x.Count)) {
							itemInGroup.Level = placeInGroup;
							placeInGroup++;
						}
					}
				}

				return Wheel;
			}
		}

		private DailyRewardsDef() {
		}
	}
}

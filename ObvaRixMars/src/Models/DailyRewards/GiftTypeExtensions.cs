/*
 * Maps item names to GiftType. A missing name is logged, not thrown.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.DailyRewards {
	public static class GiftTypeExtensions {
		public static GiftType GetTypeFromString(string name) {
			GiftType res;
			// On a miss, TryGetValue leaves res at default(GiftType). A null name throws
			// ArgumentNullException.
			if (!NamesDictionary.TryGetValue(name, out res)) {
				WxLogger.Err(string.Format("Cant Found GiftType '{0}'", name));
			}

			return res;
		}

		private static readonly Dictionary<string, GiftType> NamesDictionary = new Dictionary<string, GiftType> {
			{"soft", GiftType.Soft},
			{"hard", GiftType.Hard},
			{"aidKit", GiftType.MedKit},
			{"chest", GiftType.Chest},
			{"wheel", GiftType.Wheel}
		};
	}
}

/*
 * Turns lists of gift items into display text, analytics text and a combined GiftType. The text
 * builders switch on the item name, add one line for each matched item and skip unknown names.
 * They then trim trailing newlines.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using Type = System.Type;

namespace ObvaRix.Mars.Models.DailyRewards{
	public static class GiftItemDefExtensions {
		private const string SoftKey = "soft";
		private const string HardKey = "hard";
		private const string AidKitKey = "aidKit";
		private const string BoxKey = "chest";
		private const string EndLine = "\n";
		private const string Wheel = "wheel";

		/// <summary>
		/// Soft, hard and aidKit items give the formatted count, a space and the upper-cased
		/// _.GetString text. A chest gives its box type's text. Soft 1000 then hard 5 yield two
		/// lines joined by one "\n".
		/// </summary>
		public static string GetTextRevard(this IEnumerable<GiftItemDef> items) {
			var sb = new StringBuilder();
			foreach (var item in items) {
				switch (item.Name) {
					case SoftKey:
						sb.Append(Strings.GetFormatedNumber(item.Count));
						sb.Append(" ");
						sb.Append(_.GetString("Bucks").ToUpper());
						sb.Append(EndLine);
						break;
					case HardKey:
						sb.Append(Strings.GetFormatedNumber(item.Count));
						sb.Append(" ");
						sb.Append(_.GetString("Gold").ToUpper());
						sb.Append(EndLine);
						break;
					case AidKitKey:
						sb.Append(Strings.GetFormatedNumber(item.Count));
						sb.Append(" ");
						sb.Append(_.GetString("Medkits").ToUpper());
						sb.Append(EndLine);
						break;
					case BoxKey:
						var boxConfig = BoxTypeExtensions.GetBoxTypeFromString(item.Type);
						sb.Append(boxConfig.GetLocalizedString());
						sb.Append(EndLine);
						break;
					case Wheel:
						sb.Append(_.GetString("Fortune's\nwheel").ToUpper());
						break;
				}
			}

			// TrimEnd removes every trailing '\n', so an empty list returns an empty string.
			return sb.ToString().TrimEnd(EndLine.ToCharArray());
		}

		/// <summary>
		/// Quest form: "x" plus the formatted count with no label, and chests as above. Wheel items
		/// add nothing.
		/// </summary>
		public static string GetTextQuestRevard(this IEnumerable<GiftItemDef> items) {
			var sb = new StringBuilder();
			foreach (var item in items) {
				switch (item.Name) {
					case SoftKey:
						sb.Append("x");
						sb.Append(Strings.GetFormatedNumber(item.Count));
						sb.Append(EndLine);
						break;
					case HardKey:
						sb.Append("x");
						sb.Append(Strings.GetFormatedNumber(item.Count));
						sb.Append(EndLine);
						break;
					case AidKitKey:
						sb.Append("x");
						sb.Append(Strings.GetFormatedNumber(item.Count));
						sb.Append(EndLine);
						break;
					case BoxKey:
						var boxConfig = BoxTypeExtensions.GetBoxTypeFromString(item.Type);
						sb.Append(boxConfig.GetLocalizedString());
						sb.Append(EndLine);
						break;
				}
			}

			return sb.ToString().TrimEnd(EndLine.ToCharArray());
		}

		/// <summary>
		/// Starts from None and ORs in each item's type. An unknown name logs an error and adds the
		/// default GiftType value.
		/// </summary>
		public static GiftType GetGiftType(this IEnumerable<GiftItemDef> items) {
			GiftType type = GiftType.None;
			foreach (var item in items) {
				type |= GiftTypeExtensions.GetTypeFromString(item.Name);
			}

			return type;
		}

		public static bool IsWheel(this GiftItemDef gift) {
			return gift != null && System.String.Equals(gift.Name, Wheel);
		}

		/// <summary>
		/// Includes every item, known or not, as "name xcount", for example "soft x1000".
		/// </summary>
		public static string GetAnalyticsText(this IEnumerable<GiftItemDef> items) {
			var sb = new StringBuilder();
			foreach (var item in items) {
				sb.Append(item.Name);
				sb.Append(" x");
				sb.Append(item.Count);
				sb.Append(EndLine);
			}

			return sb.ToString().TrimEnd(EndLine.ToCharArray());
		}
	}
}

/*
 * Builds display text for the UI: localized labels for shop items and offers, rich-text color
 * markup for ratings and popups, space-grouped numbers, and several countdown formats from
 * millisecond durations. Labels come from @_.GetString, and the two lookup tables are filled once,
 * when the class first initializes. Most timers first convert milliseconds to whole seconds
 * through RichNumber.ToLong and then read their fields from a TimeSpan.
 */
using System;
using System.Collections.Generic;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings
{
    public static class Strings
    {
        /// <summary>
        /// Keys are shop item ids; GetNameItem falls back to the raw id for any item missing here.
        /// </summary>
        private static readonly Dictionary<string, string> ShopItemsNames = new Dictionary<string, string>()
        {
                { "soft", @_.GetString("Bucks")},
                { "hard", @_.GetString("Gold")},
                {"2000", @_.GetString("Medkits")},
                {"premium_1", @_.GetString("Soldier's box")},
                {"premium_2", @_.GetString("Veteran's box")},
                {"premium_3", @_.GetString("Champion's box")}
        };

        private static readonly Dictionary<string, string> ActionsDictionary = new Dictionary<string, string>()
        {
                { "starterPack1", @_.GetString("Starter pack").ToUpper()},
        };

        private const string ResultsNegativeRatingFormatP2 = "<color=\"#EC0612\">{0}</color>";
        private const string ResultsPositiveRatingFormatP2 = "<color=\"#1CEC06\">+{0}</color>";

        public const string MenuCardLevelFormatP2 = "{0} / {1}";
        public const string VictoryPointsFormatP2 = "{0} / {1}";
        /// <summary>
        /// Each # is a digit placeholder and each space a literal group separator; digits fill from
        /// the right.
        /// </summary>
        private const string NumberFormat = "### ### ### ### ###";

        public const string RealPriceFormatP1 = "${0:0.00}";
        public const string HardPriceFormatP1 = "{0:N0} ";

        public const string InfoPopupProgressBarValueP2 = "<color=\"#9D9DBFFF\">{0:0.##}</color><color=\"#FFCD02FF\">(+{1:0.##})</color>";
        public const string InfoPopupProgressBarValueP1 = "<color=\"#9D9DBFFF\">{0:0.##}</color>";
        public const string InfoPopupProgressBarNameParameterValueP3 = "<color=\"#9D9DBFFF\">{0:0.##}</color><color=\"#FFCD02FF\">(+{1:0.##})</color> <color=\"#9D9DBFFF\">{2}</color>";
        public const string InfoPopupProgressBarNameParameterValueP2 = "<color=\"#9D9DBFFF\">{0:0.##} {1}</color>";
        public const string ProfileSubscriptionProgressTextP2 = "{0}/{1} XP";
        public const string ProfilePowerProgressTextP2 = "{0}/{1}";

        public const string OpenBoxCountCardFormatP1 = "x{0}";

        public const string LevelUpHpFormatP1 = "<color=\"#FFFFFF\">+</color> <color=\"#fe9f23\">{0} HP</color>";
        public const string LevelUpRevardsFormatP1 = "<color=\"#FFFFFF\">X</color> <color=\"#fe9f23\">{0}</color>";
        public const string MenuSoftCountInBoxFormatP2 = "{0}-{1}";
        public const string MenuCountBlueprintsInBoxFormatP1 = "x{0}";

        public static string GetFormatedNumber(this int n)
        {
            return GetFormatedNumber((long) n);
        }

        public static string GetFormatedNumber(long n)
        {
            // Zero is handled apart because # placeholders print nothing for 0; Trim drops the
            // leading spaces the pattern leaves, so 1234567 gives "1 234 567".
            return (n != 0 ? n.ToString(NumberFormat) : n.ToString()).Trim();
        }

        public static string GetChestCanOpenTime(long milliseconds)
        {
            string time;

            var tDif = TimeSpan.FromMilliseconds(milliseconds);
            // Only the largest nonzero unit among hours, minutes and seconds is shown, e.g.
            // 125,000 ms gives 2 with the upper-cased localized minute letter and a period.
            if (tDif.Hours > 0)
                time = string.Format("{0} {1}", tDif.Hours, @_.GetString("H").ToUpper() + ".");
            else if (tDif.Minutes > 0)
                time = string.Format("{0} {1}", tDif.Minutes, @_.GetString("M").ToUpper()) + ".";
            else
                time = string.Format("{0} {1}", tDif.Seconds, @_.GetString("S").ToUpper()) + ".";

            return time;
        }

        public static string GetEstimateTime(long milliseconds)
        {
            var tDif = TimeSpan.FromMilliseconds(milliseconds);

            var mins = tDif.Minutes;
            var sec = tDif.Seconds;

            // Only the Minutes and Seconds components are read, so 125,000 ms yields "02:05".
            return String.Format("{0:00}:{1:00}", mins, sec);
        }

        public static string GetChestProccesingTime(long milliseconds)
        {
            var t = RichNumber.ToLong(milliseconds / 1000d);
            var tDif = TimeSpan.FromSeconds(t);
            // 3,725,000 ms becomes 3725 s and prints "01:02:05".
            return String.Format("{0:hh\\:mm\\:ss}", tDif);
        }

        public static string TimerInvate(long milliseconds)
        {
            var t = RichNumber.ToLong(milliseconds / 1000d);
            var tDif = TimeSpan.FromSeconds(t);

            // TotalMinutes lets minutes pass 59, so 3725 s prints "62:05" instead of wrapping.
            var text = String.Format("{0:00}:{1:00}", (int)tDif.TotalMinutes, tDif.Seconds);
            return text;
        }

        public static string StarterpackProccesingTime(long milliseconds)
        {
            var t = RichNumber.ToLong(milliseconds / 1000d);
            var tDif = TimeSpan.FromSeconds(t);
            // The colon is opaque white on even seconds and fully transparent (alpha 00) on odd
            // ones, so redrawing once a second makes it blink.
            string separator = t % 2L == 0 ? "<color=\"#FFFFFFFF\">:</color>" : "<color=\"#FFFFFF00\">:</color>";

            string text;
            // The days branch shows days, hours and minutes; the lower branches show the two
            // largest units, and under a minute only seconds with no separator. E.g. 3725 s gives
            // 1 with the hour letter, the colon, then 2 with the minute letter, all letters
            // lower-cased.
            if (tDif.Days >= 1)
            {
                text = string.Format("{0}{1}{6}{2}{3}{6}{4}{5}", (int)tDif.TotalDays, @_.GetString("D").ToLower(), tDif.Hours, @_.GetString("H").ToLower(), tDif.Minutes, @_.GetString("M").ToLower(), separator);
            }
            else if (tDif.Hours >= 1)
            {
                text = string.Format("{0}{1}{4}{2}{3}", (int)tDif.TotalHours, @_.GetString("H").ToLower(), tDif.Minutes, @_.GetString("M").ToLower(), separator);
            }
            else if (tDif.Minutes >= 1)
            {
                text = string.Format("{0}{1}{4}{2}{3}", (int)tDif.TotalMinutes, @_.GetString("M").ToLower(), tDif.Seconds, @_.GetString("S").ToLower(), separator);
            }
            else
            {
                text = string.Format("{0}{1}", (int)tDif.TotalSeconds, @_.GetString("S").ToLower());
            }

            return text;
        }

        public static string StarterpackPopupProccesingTime(long milliseconds)
        {
            var t = RichNumber.ToLong(milliseconds / 1000d);
            var tDif = TimeSpan.FromSeconds(t);
            // Same layout and thresholds as StarterpackProccesingTime; only the colon differs, an
            // amber that is opaque on even seconds and transparent on odd ones.
            string separator = t % 2L == 0 ? "<color=\"#FEAE01FF\">:</color>" : "<color=\"#FEAE0100\">:</color>";

            string text;
            if (tDif.Days >= 1)
            {
                text = string.Format("{0}{1}{6}{2}{3}{6}{4}{5}", (int)tDif.TotalDays, @_.GetString("D").ToLower(), tDif.Hours, @_.GetString("H").ToLower(), tDif.Minutes, @_.GetString("M").ToLower(), separator);
            }
            else if (tDif.Hours >= 1)
            {
                text = string.Format("{0}{1}{4}{2}{3}", (int)tDif.TotalHours, @_.GetString("H").ToLower(), tDif.Minutes, @_.GetString("M").ToLower(), separator);
            }
            else if (tDif.Minutes >= 1)
            {
                text = string.Format("{0}{1}{4}{2}{3}", (int)tDif.TotalMinutes, @_.GetString("M").ToLower(), tDif.Seconds, @_.GetString("S").ToLower(), separator);
            }
            else
            {
                text = string.Format("{0}{1}", (int)tDif.TotalSeconds, @_.GetString("S").ToLower());
            }

            return text;
        }

        public static string GetMedkitCountFormated(int n)
        {
            return n.ToString();
        }

        public static string GetFormatedTextForDeltaRating(int deltaRating)
        {
            // Positive values get the green format with an explicit plus; zero and negatives use
            // red, where a negative keeps its own minus sign, so -7 shows "-7".
            var format = deltaRating > 0 ? ResultsPositiveRatingFormatP2 : ResultsNegativeRatingFormatP2;
            return string.Format(format, deltaRating);
        }

        public static string GetTitleActions(Offer offer)
        {
            string outVal;
            // An offer name missing from the table is logged and the method returns null.
            if (!ActionsDictionary.TryGetValue(offer.Name, out outVal))
            {
                WxLogger.Err(string.Format("do not found string for action {0}", offer.Name));
            }
            return outVal;
        }

        public static string GetTitleShopItem(ShopProductDef item)
        {
            string title;
            string itemName = GetNameItem(item.Item);
            // Amounts above one lead with the grouped number and only consumables append the item
            // name, so 1500 of "soft" reads "1 500" plus the Bucks label, while a non-consumable
            // shows just the number.
            if (item.Amount > 1)
            {
                title = GetFormatedNumber(item.Amount);
                if (item.Type == ProductType.Consumable)
                    title = string.Format("{0} {1}", title, itemName);
            }
            else
                title = itemName;
            return title;
        }

        private static string GetNameItem(string item)
        {
            string name = item;
            if (ShopItemsNames.ContainsKey(item))
            {
                name = ShopItemsNames[item];
            }
            return name;
        }
    }
}

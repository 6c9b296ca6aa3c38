/*
 * Maps the device's system language to one of seven locale codes, falling back to En for any
 * language not listed, and builds a CultureInfo from that code.
 */
using System.Globalization;
using UnityEngine;

namespace ObvaRix.Mars.Util {
    public static class Locale {
        public const string En = "En";
        public const string Ru = "Ru";
        public const string Id = "Id";
        public const string Fr = "Fr";
        public const string Pt = "Pt";
        public const string Es = "Es";
        public const string Th = "Th";

        public static string CurrentLocale () {
            SystemLanguage language = Application.systemLanguage;
            if (SystemLanguage.English == language) {
                return Locale.En;
            } else if (SystemLanguage.Indonesian == language) {
                return Locale.Id;
            } else if (SystemLanguage.French == language) {
                return Locale.Fr;
            } else if (SystemLanguage.Portuguese == language) {
                return Locale.Pt;
            } else if (SystemLanguage.Spanish == language) {
                return Locale.Es;
            } else if (SystemLanguage.Thai == language) {
                return Locale.Th;
            } else {
                // Russian is the last mapped language; every other unmatched language returns En.
                return SystemLanguage.Russian == language ? Locale.Ru : Locale.En;
            }
        }

        public static CultureInfo CurrentCultureInfo () {
            // A code such as "Fr" is passed directly as the culture name.
            return new CultureInfo(CurrentLocale());
        }
    }
}

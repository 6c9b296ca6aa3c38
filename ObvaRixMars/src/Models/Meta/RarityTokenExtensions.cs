/*
 * Converts RarityToken values to and from their lowercase string keys, and reads the card power
 * for a rarity from MetaSettings.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Meta
{
    public static class RarityTokenExtensions
    {
        /// <summary>
        /// One table serves both directions, and GetKeyString searches it by value, so each token
        /// should appear under only one key.
        /// </summary>
        private static readonly Dictionary<string, RarityToken> NamesDictionary =
            new Dictionary<string, RarityToken>()
            {
                {"medkit", RarityToken.Medkit},
                {"frame", RarityToken.Frame},
                {"common", RarityToken.Common},
                {"uncommon", RarityToken.Uncommon},
                {"rare", RarityToken.Rare},
                {"legendary", RarityToken.Legendary},
            };

        /// <summary>
        /// Scans the table for the value and throws InvalidOperationException for a token that has
        /// no entry.
        /// </summary>
        public static string GetKeyString(this RarityToken boxType)
        {
            return NamesDictionary.First(x => x.Value == boxType).Key;
        }

        /// <summary>
        /// Uses an exact, case-sensitive lookup, so an unknown string such as "Rare" throws
        /// KeyNotFoundException.
        /// </summary>
        public static RarityToken GetRarityItemFromString(this string stringBoxType)
        {
            return NamesDictionary[stringBoxType];
        }

        /// <summary>
        /// Only Common, Uncommon and Rare read a setting; every other token, Legendary included,
        /// returns 0.
        /// </summary>
        public static int PowerForRarity(this RarityToken rarity)
        {
            int power = 0;
            switch (rarity)
            {
                case RarityToken.Common:
                    power = MetaSettings.Settings.CommonSettings.CommonCardPower;
                    break;
                case RarityToken.Uncommon:
                    power = MetaSettings.Settings.CommonSettings.UncommonCardPower;
                    break;
                case RarityToken.Rare:
                    power = MetaSettings.Settings.CommonSettings.RareCardPower;
                    break;
            }

            return power;
        }
    }
}

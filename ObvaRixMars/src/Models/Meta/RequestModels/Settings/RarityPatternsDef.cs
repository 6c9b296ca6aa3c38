/*
 * Holds one set of pattern steps for each rarity and returns the set for a given RarityToken.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class RarityPatternsDef : IJsonSerializable
    {
        private RarityPatternsDef() { }

        [JsonProperty("common")]
        public PatternStepsDef Common { get; private set; }
        [JsonProperty("uncommon")]
        public PatternStepsDef Uncommon { get; private set; }
        [JsonProperty("rare")]
        public PatternStepsDef Rare { get; private set; }
        [JsonProperty("legendary")]
        public PatternStepsDef Legendary { get; private set; }

        /// <summary>
        /// Any rarity without its own case, including Common, gets the Common steps.
        /// </summary>
        public PatternStepsDef GetRarityPatern(RarityToken rarity)
        {
            switch (rarity)
            {
                case RarityToken.Uncommon: return Uncommon;
                case RarityToken.Rare: return Rare;
                case RarityToken.Legendary: return Legendary;
                default: return Common;
            }
        }
    }
}

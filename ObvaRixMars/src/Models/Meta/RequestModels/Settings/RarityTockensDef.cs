/*
 * Groups token definitions by JSON category and finds the token whose item list contains a given
 * item id. The six lists are joined once into a cached array and searched in the order medkit,
 * frame, common, uncommon, rare, legendary, so the first match wins when an id appears in more
 * than one list.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class RarityTockensDef : IJsonSerializable
    {
        private RarityTockensDef() { }

        [JsonProperty("medkit")]
        public IEnumerable<TokenModelDef> Medkit{ get; private set; }
        [JsonProperty("frame")]
        public IEnumerable<TokenModelDef> Frame { get; private set; }
        
        [JsonProperty("common")]
        public IEnumerable<TokenModelDef> Common { get; private set; }
        [JsonProperty("uncommon")]
        public IEnumerable<TokenModelDef> Uncommon { get; private set; }
        [JsonProperty("rare")]
        public IEnumerable<TokenModelDef> Rare { get; private set; }
        [JsonProperty("legendary")]
        public IEnumerable<TokenModelDef> Legendary { get; private set; }

        [JsonIgnore] private TokenModelDef[] allCardsRarity;
        [CanBeNull]
        public TokenModelDef GetToken(string itemDefId)
        {
            return AllCardsRarity.FirstOrDefault(x => x.ContainsItem(itemDefId));
        }

        [JsonIgnore]
        private IEnumerable<TokenModelDef> AllCardsRarity
        {
            // Built on first access and reused after that, so later changes to the source lists
            // are not seen.
            get => allCardsRarity ?? (allCardsRarity = Medkit
                .Concat(Frame)
                .Concat(Common)
                .Concat(Uncommon)
                .Concat(Rare)
                .Concat(Legendary)
                .ToArray());
        }
    }
}

/*
 * Defines card tokens and weapon detail values read from the settings JSON. TokenModelDef parses
 * its rarity from the upgrade pattern string and its type from its id, caching each result. It
 * also finds its root formula in MetaSettings.Settings by matching its id to a formula's
 * RootItemDefId, and reports that formula's resource counts. WeaponDetailDef is a flat record of
 * five numbered V and D value pairs, keyed by id.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class TokenModelDef : IJsonSerializable
    {
        private TokenModelDef() { }

        [JsonProperty("upgrade_pattern")]
        private string UpgradePattern { get; set; }

        [JsonIgnore]
        private RarityToken? rarity;
        
        [JsonIgnore]
        private TokenType? type;
        [JsonIgnore]
        private RootFormula rootFormula;
        
        [JsonProperty("pl_available")]
        public int PlayerAvailable { get; private set; }
        
        
        [JsonProperty("items")]
        public IEnumerable<string> Items { get; private set; }
        
        [JsonIgnore]
        public RarityToken Rarity => rarity ?? (rarity = UpgradePattern.GetRarityItemFromString()).Value;
        [JsonIgnore]
        public TokenType Type => type ?? (type = Id.GetCardTypeFromString()).Value;
        
        [JsonProperty("id")]
        private string Id { get; set; }

        public bool ContainsItem(string id)
        {
            // Compares the id against each string in the token's items list.
            return Items.Contains(id);
        }

        [JsonIgnore]
        private RootFormula RootFormula
        {
            // The cache holds only once a formula is found; a miss repeats the search on the next
            // access.
            get => rootFormula ??= MetaSettings.Settings.RootFormulas.FirstOrDefault(x => object.Equals(Id, x.RootItemDefId));
        }
        /// <summary>
        /// Both counts are 0 when the token has no matching formula.
        /// </summary>
        [JsonIgnore]
        public int CountResource1 => RootFormula == null ? 0 : RootFormula.Resource1;
        [JsonIgnore]
        public int CountResource2 => RootFormula == null ? 0 : RootFormula.Resource2;
    }

    public class WeaponDetailDef: IJsonSerializable
    {
        private WeaponDetailDef(){}
        [JsonProperty("id")]
        public string Id { get; private set; }
        
        [JsonProperty("param_1_v")]
        public float Param1V { get; private set; }
        [JsonProperty("param_1_d")]
        public float Param1D { get; private set; }

        [JsonProperty("param_2_v")]
        public float Param2V { get; private set; }
        [JsonProperty("param_2_d")]
        public float Param2D { get; private set; }

        [JsonProperty("param_3_v")]
        public float Param3V { get; private set; }
        [JsonProperty("param_3_d")]
        public float Param3D { get; private set; }

        [JsonProperty("param_4_v")]
        public float Param4V { get; private set; }
        [JsonProperty("param_4_d")]
        public float Param4D { get; private set; }
        
        [JsonProperty("param_5_v")]
        public float Param5V { get; private set; }
        [JsonProperty("param_5_d")]
        public float Param5D { get; private set; }

    }
}

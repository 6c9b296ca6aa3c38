/*
 * Root of the meta settings read from JSON: items, rarity tokens and patterns, formulas, weapon
 * details, power levels, box and common settings. Other models reach these tables through
 * MetaSettings.Settings. FindFormula maps any item id to the formula of its root item and returns
 * a copy whose output is the requested item.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Util;
using Formula = ObvaRix.Mars.Engine.Models.World.Formula;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class MetaSettingsDef : IJsonSerializable
    {
        private MetaSettingsDef() { }
        
        [JsonProperty("items")]
        public IEnumerable<ItemDef> Items { get; private set; }

        [JsonProperty("cardsRarity")]
        public RarityTockensDef RarityTokens { get; private set; }

        [JsonProperty("cardsRarityPatterns")]
        public RarityPatternsDef RarityPatterns { get; private set; }

        [JsonProperty("formulas")]
        public RootFormula[] RootFormulas { get; private set; }

        [JsonProperty("weaponDetails")]
        public IEnumerable<WeaponDetailDef> WeaponDetails { get; private set; }

        [JsonProperty("powerLevels")]
        public PowerLevel[] PowerLevels { get; private set; }

        [JsonProperty("boxes")]
        public BoxSettingsDef[] BoxesSettings { get; private set; }

        [JsonProperty("common")]
        public CommonSettingsDef CommonSettings { get; private set; }

        /// <summary>
        /// Makes two lookups: the item by Id, then the formula whose RootItemDefId equals that
        /// item's RootId. It returns null when either lookup fails. For example, item "a2" with
        /// RootId "a" gets a copy of the formula for "a", with OutputItemDefId "a2".
        /// </summary>
        public Formula FindFormula(string itemDefId)
        {
            var itemDefOpt = Items.FirstOrDefault(i => i.Id == itemDefId);
            if (itemDefOpt != null)
            {
                var formula = RootFormulas.FirstOrDefault(f => f.RootItemDefId == itemDefOpt.RootId);

                // A new Formula is built on each call, so changing it leaves the stored
                // RootFormulas entry unchanged.
                var cloneformula = formula == null
                    ? null
                    : new Formula
                    {
                        Id = formula.Id,
                        FrameDefId = formula.FrameDefId,
                        RootItemDefId = formula.RootItemDefId,
                        Resource1 = formula.Resource1,
                        Resource2 = formula.Resource2,
                        AssemblesAfter = formula.AssemblesAfter,
                        ClipSize = formula.ClipSize,
                        Count = formula.Count,
                        OutputItemDefId = itemDefId
                    };

                return cloneformula;
            }

            return null;
        }
    }
}

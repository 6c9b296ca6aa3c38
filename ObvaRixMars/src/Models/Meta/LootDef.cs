/*
 * Reads a loot bundle from JSON and turns it into a list of LootItem entries, looking up each card
 * in the meta data held by MetaManager.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta.BoxOpenening;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Meta
{
    public class LootDef : IJsonSerializable
    {
        [JsonProperty("soft")] public int Soft { get; private set; }

        /// <summary>
        /// Read from the "cards" key but kept private; callers go through Blueprints.
        /// </summary>
        [JsonProperty("cards")] private IEnumerable<BlueprintDef> Cards { get; set; }

        /// <summary>
        /// Drops entries whose Item is null, and builds a new array on every access.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<BlueprintDef> Blueprints => Cards.Where(x => x.Item != null).ToArray();

        private LootDef()
        {
        }

        /// <summary>
        /// Adds a Soft item first, and only when Soft is positive, then one Card item for each
        /// blueprint in Blueprints order.
        /// </summary>
        public List<LootItem> GetLoots()
        {
            LootDef lootMock = this;
            List<LootItem> loot = new List<LootItem>();
            if (lootMock.Soft > 0)
            {
                LootItem lootItem = new LootItem()
                {
                    LootType = LootItemType.Soft,
                    Count = lootMock.Soft
                };
                loot.Add(lootItem);
            }

            foreach (BlueprintDef blueprintDef in lootMock.Blueprints)
            {
                // Matches meta cards by Token. Blueprint stays null when no meta card has that
                // token, while Count still comes from the JSON entry.
                BlueprintDef token = MetaManager.Instance.MetaData.Cards.FirstOrDefault(x => x.Token == blueprintDef.Token);
                LootItem lootItem = new LootItem()
                {
                    LootType = LootItemType.Card,
                    Count = blueprintDef.Count,
                    Blueprint = token
                };
                loot.Add(lootItem);
            }

            return loot;
        }
    }
}

/*
 * Holds one loot entry: its loot kind, how many, and the blueprint it refers to.
 */
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Models.Meta.BoxOpenening
{
    public class LootItem
    {
        public LootItemType LootType { get; set; }
        public long Count { get; set; }
        public BlueprintDef Blueprint { get; set; }
    }
}

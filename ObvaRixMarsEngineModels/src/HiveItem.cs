/*
 * Describes one item placement read from JSON: its instance id, the id of its definition, and
 * where it lies; WorldItem takes the id and point from it.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models
{
    public class HiveItem : IJsonSerializable
    {
        [UsedImplicitly]
        private HiveItem()
        {
        }

        public HiveItem(string id, string itemDefId, UnitPoint point)
        {
            Id = id;
            ItemDefId = itemDefId;
            Point = point;
        }

        [JsonProperty("id")] public string Id { get; private set; }
        [JsonProperty("item_id")] public string ItemDefId { get; private set; }
        [JsonProperty("point")] public UnitPoint Point { get; private set; }
    }
}

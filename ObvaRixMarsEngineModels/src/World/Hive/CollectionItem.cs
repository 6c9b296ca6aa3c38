/*
 * JSON record pairing an item id with a count; the private constructor and setters leave
 * deserialization to fill it.
 */
using Newtonsoft.Json;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Engine.Models.World.Hive {
    public class CollectionItem : IJsonSerializable {
        [UsedImplicitly]
        private CollectionItem() { }
        
        [JsonProperty("id")]
        public string Id { get; private set; }
        
        [JsonProperty("count")]
        public int Count { get; private set; }
    }
}

/*
 * JSON record describing a hive instance by id, IPv4 address string, name and region; the private
 * constructor and setters leave deserialization to fill it.
 */
using Newtonsoft.Json;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Engine.Models.World.Hive {
    public class HiveInstance : IJsonSerializable {
        [UsedImplicitly] private HiveInstance() { }
        [JsonProperty("id")] public string Id { get; private set; }
        [JsonProperty("ipv4")] public string Ipv4 { get; private set; }
        [JsonProperty("name")] public string Name { get; private set; }
        [JsonProperty("region")] public string Region { get; private set; }
    }
}

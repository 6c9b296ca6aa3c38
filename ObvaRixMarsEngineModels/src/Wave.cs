/*
 * A spawn wave read from JSON, with its id and start offset.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models
{
    public class Wave : IJsonSerializable
    {
        private Wave()
        {
        }

        [JsonProperty("id")] public string Id { get; private set; }
        [JsonProperty("starts_after")] public long StartsAfter { get; private set; }
    }
}

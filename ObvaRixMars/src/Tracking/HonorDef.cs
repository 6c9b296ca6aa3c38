/*
 * Holds six integer point values read from JSON under snake_case keys. The setters are private, so
 * outside this class the values can only be set by deserialization.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models;

namespace ObvaRix.Mars.Tracking
{
    public class HonorDef : IJsonSerializable
    {
        [JsonProperty("id_point")]
        public int IdPoint { get; private set; }

        [JsonProperty("distance_point")]
        public int DistancePoint { get; private set; }

        [JsonProperty("damage_point")]
        public int DamagePoint { get; private set; }

        [JsonProperty ("kills_point")]
        public int KillsPoint { get; private set; }

        [JsonProperty("assemble_point")]
        public int AssemblePoint { get; private set; }

        [JsonProperty("time_point")]
        public int TimePoint { get; private set; }         

    }
    
}

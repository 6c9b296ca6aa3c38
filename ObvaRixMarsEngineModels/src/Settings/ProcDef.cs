/*
 * Definition of one proc, read from JSON: an int id, a trigger string, a probability float and an
 * array of effect ids of the same int type that SettingsDef.FindEffect looks up.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class ProcDef : IJsonSerializable
    {
        private ProcDef() { }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("trigger")]
        public string Trigger { get; private set; }

        [JsonProperty("probability")]
        public float Probability { get; private set; }

        [JsonProperty("effects")]
        public int[] Effects { get; private set; }
    }
}

/*
 * Read-only rule record filled from JSON: an id, a kind, a float factor, a drop value kept as a
 * raw string, and a per-rule item cap. The four constants hold kind names matching the stat fields
 * of DynamicItemDef.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings {
    public class DynamicRuleDef : IJsonSerializable {
        public const string TypeArmor = "armor";
        public const string TypeHealth = "health";
        public const string TypeResource1 = "resource1";
        public const string TypeResource2 = "resource2";
        
        [JsonProperty("id")]
        public string Id { get; private set; }
        
        [JsonProperty("type")]
        public string Kind { get; private set; }

        [JsonProperty("factor")]
        public float Factor { get; private set; }
        
        [JsonProperty("drop_value")]
        public string DropValue { get; private set; }
        
        [JsonProperty("max_items")]
        public int MaxItems { get; private set; }
    }
}

/*
 * A formula definition with a settable count, read from JSON "count".
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.World.Hive {
    public class Consumable : FormulaDef {
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}

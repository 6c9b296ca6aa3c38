/*
 * An AuthResult response holding the loot read from the JSON "loot" field.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class OpenBoxDef : AuthResult
    {
        private OpenBoxDef() { }

        [JsonProperty("loot")]
        public LootDef Loot { get; private set; }


    }
}

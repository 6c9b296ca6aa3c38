/*
 * An AuthResult response that adds the loot read from the JSON "loot" field.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class AdditionalCardDef : AuthResult
    {
        private AdditionalCardDef()
        {
        }
        
        [JsonProperty("loot")]
        public LootDef Loot { get; private set; }
    }
}

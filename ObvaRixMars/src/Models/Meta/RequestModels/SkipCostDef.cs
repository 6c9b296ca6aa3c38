/*
 * An AuthResult response carrying the integer cost from the JSON "cost" field.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class SkipCostDef : AuthResult
    {
        [JsonProperty("cost")]
        public int Cost { get; private set; }
    }
}

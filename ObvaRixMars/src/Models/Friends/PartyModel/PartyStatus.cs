/*
 * Wraps the party object sent under the JSON key "party".
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class PartyStatus : IJsonSerializable
    {
        [JsonProperty( "party" )]
        public PartyObject Party { get; private set; }
    }
}

/*
 * Wraps one short-form party invite that a JSON message sends under "invite".
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class InvateStatus :IJsonSerializable
    {
        [JsonProperty( "invite" )]
        public SimplePartyInvate Invite { get; private set; }
    }
}

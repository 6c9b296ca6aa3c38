/*
 * Received and sent party invites from one JSON message; FriendsData drops the canceled ones and
 * diffs the received list to raise new and removed events.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class PartyInvates :IJsonSerializable
    {
        [JsonProperty( "getInvites" )]
        public PartyInvite[] GetInvites { get; private set; }

        [JsonProperty( "sendInvites" )]
        public PartyInvite[] SendInvites { get; private set; }
    }
}

/*
 * Server lists of sent and received friend invites; FriendsData drops the canceled ones before
 * storing them.
 */
using Newtonsoft.Json;
namespace ObvaRix.Mars.Models.Friends
{
    public class Invites : IJsonSerializable
    {
        [JsonProperty("sendInvites")]
        public Invite[] SendInvites { get; set; }
        [JsonProperty("getInvites")]
        public Invite[] GetInvites { get; set; }

        Invites() { }
    }
}

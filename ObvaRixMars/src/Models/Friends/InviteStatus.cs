/*
 * Wraps the short invite form under "invite"; FriendsData uses its Id to remove a sent invite.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends
{
    public class InviteStatus :IJsonSerializable
    {
        [JsonProperty( "invite" )]
        public SimpleInvite Invite { get; set; }
    }
}

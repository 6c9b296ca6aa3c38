/*
 * Carries the removed player that a deleted-friend JSON message names under "player".
 */
using ObvaRix.Mars.Models.Meta;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Friends
{
    public class DeletedFriend :IJsonSerializable
    {
        [JsonProperty( "player" )]
        public PlayerMetaDataDef FriendRemoved;
    }
}

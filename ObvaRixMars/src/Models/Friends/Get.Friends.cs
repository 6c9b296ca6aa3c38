/*
 * JSON list of the player's friends, which FriendsData sorts before storing them.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
    public class GetFriends : IJsonSerializable
    {
        [JsonProperty("players")]
        public PlayerMetaDataDef[] Friends { get; private set; }

        GetFriends() { }
    }
}

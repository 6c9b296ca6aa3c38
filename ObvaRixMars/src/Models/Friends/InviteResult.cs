/*
 * Reply to sending a friend invite: the short invite form, a flag saying whether it is new, and
 * the player involved.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
    public class InviteResult : IJsonSerializable
    {
        [JsonProperty("invite")]
        public SimpleInvite SendInvite { get; set; }

        [JsonProperty("isNew")]
        public bool IsNew { get; private set; }

        [JsonProperty("player")]
        public PlayerMetaDataDef Player { get; private set; }

        InviteResult() { }
    }
}

/*
 * Short form of a party invite that refers to both players by id strings instead of full player
 * data, and also names its party. FriendsData.UpdateUnconfirmPartyInvate matches it against
 * received PartyInvite entries by Id alone and ignores every other field.
 */
using Newtonsoft.Json;
using System;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class SimplePartyInvate :IJsonSerializable
    {
        [JsonProperty( "id" )]
        public string Id { get; private set; }

        /// <summary>
        /// Plain id strings, where PartyInvite holds full player objects under "invited" and
        /// "inviting".
        /// </summary>
        [JsonProperty( "invitedId" )]
        public string InvitedId { get; private set; }

        [JsonProperty( "invitingId" )]
        public string InvitingId { get; private set; }

        [JsonProperty( "createAt" )]
        public DateTime CreateAt { get; private set; }

        [JsonProperty( "finishAt" )]
        public DateTime FinishAt { get; private set; }

        [JsonProperty( "isAccept" )]
        public bool IsAccept { get; private set; }

        [JsonProperty( "version" )]
        public int Version { get; private set; }

        [JsonProperty( "isDenied" )]
        public bool IsDenied { get; private set; }

        [JsonProperty( "isCanceled" )]
        public bool IsCanceled { get; private set; }

        [JsonProperty( "leftTime" )]
        public int LeftTime { get; private set; }

        /// <summary>
        /// This field has no counterpart in PartyInvite.
        /// </summary>
        [JsonProperty( "partyId" )]
        public string PartyId { get; private set; }
    }
}

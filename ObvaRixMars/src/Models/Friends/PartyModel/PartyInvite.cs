/*
 * One party invite with the full player data of both sides, its time window, its status flags and
 * the time left, read from JSON. Equality and hashing go by Id, so FriendsData can find new and
 * removed invites with Except and match short-form invites by Id.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends.PartyModel
{
    public class PartyInvite :IJsonSerializable
    {
        [JsonProperty( "id" )]
        public string Id { get; private set; }

        /// <summary>
        /// The JSON key "invited" maps to Recipient, and "inviting" maps to Sender.
        /// </summary>
        [JsonProperty( "invited" )]
        public PlayerMetaDataDef Recipient { get; private set; }

        [JsonProperty( "inviting" )]
        public PlayerMetaDataDef Sender { get; private set; }

        [JsonProperty( "createAt" )]
        public System.DateTime CreateAt { get; private set; }

        [JsonProperty( "finishAt" )]
        public System.DateTime FinishAt { get; private set; }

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
        /// Equal when it is the same reference, or another PartyInvite with an equal Id. The other
        /// invite's Id must be non-null, because Equals is called on it. Except and other default
        /// comparers use this override, not the protected overload below, because the class does
        /// not implement IEquatable.
        /// </summary>
        public override bool Equals( object obj ) {
            var result = ReferenceEquals( this, obj );

            if( !result ) {
                if( obj is PartyInvite invite ) {
                    result = invite.Id.Equals( Id );
                }
            }

            return result;
        }

        /// <summary>
        /// Compares Ids with string.Equals, so two null Ids count as equal; nothing shown calls
        /// this overload.
        /// </summary>
        protected bool Equals( PartyInvite other ) {
            return string.Equals( Id, other.Id );
        }

        /// <summary>
        /// A null Id hashes to zero, matching Equals.
        /// </summary>
        public override int GetHashCode() {
            return Id != null ? Id.GetHashCode() : 0;
        }
    }
}

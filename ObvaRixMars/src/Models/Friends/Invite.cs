/*
 * One friend invite between a sender and a recipient, read from JSON. Equality and hashing go by
 * Id alone, so FriendsData can diff invite arrays with Except, and cancellation is the only change
 * allowed from outside.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Friends
{
    public class Invite : IJsonSerializable
    {
        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("recipient")]
        public PlayerMetaDataDef Recipient { get; private set; }

        [JsonProperty("sender")]
        public PlayerMetaDataDef Sender { get; private set; }

        [JsonProperty("isAccept")]
        public bool IsAccept { get; private set; }

        [JsonProperty("version")]
        public int Version { get; private set; }

        [JsonProperty("isDenied")]
        public bool IsDenied { get; private set; }

        [JsonProperty("isCanceled")]
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Equal when it is the same reference, or another Invite with an equal Id. Id must be
        /// non-null when compared with a different instance.
        /// </summary>
        public override bool Equals(object obj) {
            var result = ReferenceEquals(this, obj);

            if( !result ) {
                if( obj is Invite invite ) {
                    result = Id.Equals(invite.Id);
                }
            }

            return result;
        }

        public override int GetHashCode() {
            // Consistent with Equals: a null Id hashes to zero.
            return Id != null ? Id.GetHashCode() : 0;
        }

        Invite() { }

        /// <summary>
        /// The only member that changes state from outside; FriendsData filters out invites marked
        /// this way.
        /// </summary>
        public void Canceled() {
            IsCanceled = true;
        }
    }
}

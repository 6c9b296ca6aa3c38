/*
 * Describes setting off an item at a position with a raw byte array of targets, sent as protobuf
 * fields 1 to 3 with matching JSON keys.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Explode : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Explode()
        {
        }

        public Explode(string itemId, Position position, byte[] targets)
        {
            ItemId = itemId;
            Position = position;
            Targets = targets;
        }
        
        [ProtoMember(1), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(2), JsonProperty("position")]
        public Position Position { get; private set; }
        
        /// <summary>
        /// Json.NET writes a byte[] as a base64 string rather than a number array, unlike the
        /// List&lt;byte&gt; used by the trigger Explode packet.
        /// </summary>
        [ProtoMember(3), JsonProperty("targets")]
        public byte[] Targets { get; private set; }
    }
}

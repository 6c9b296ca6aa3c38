/*
 * Reports a throw outcome as a success flag, the thrower's identity, an item id and a position,
 * under protobuf tags 1 to 4 and JSON keys success, identity, item_id and position.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Throw : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Throw()
        {
        }

        /// <summary>
        /// Every value is stored as passed, so a packet with success false still carries whatever
        /// item id and position the caller gave.
        /// </summary>
        public Throw(bool success, byte identity, string itemId, Position position)
        {
            Success = success;
            Identity = identity;
            ItemId = itemId;
            Position = position;
        }
        
        [ProtoMember(1), JsonProperty("success")]
        public bool Success { get; private set; }
        
        [ProtoMember(2), JsonProperty("identity")]
        public byte Identity { get; private set; }
        
        [ProtoMember(3), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(4), JsonProperty("position")]
        public Position Position { get; private set; }
    }
}

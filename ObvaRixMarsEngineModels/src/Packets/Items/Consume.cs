/*
 * Describes consuming an item as a state byte and an item id, written under protobuf field numbers
 * 1 and 2 and the JSON keys state and item_id.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Consume : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Consume()
        {
        }

        public Consume(byte state, string itemId)
        {
            State = state;
            ItemId = itemId;
        }
        
        /// <summary>
        /// These are the values for State; any byte passed to the constructor is stored unchecked.
        /// </summary>
        public const byte Start = 1;
        public const byte Interrupt = 2;
        public const byte Complete = 3;
        
        [ProtoMember(1), JsonProperty("state")]
        public byte State { get; private set; }
        
        [ProtoMember(2), JsonProperty("item_id")]
        public string ItemId { get; private set; }
    }
}

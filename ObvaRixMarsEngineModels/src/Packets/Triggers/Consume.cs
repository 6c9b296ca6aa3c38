/*
 * Protobuf and JSON trigger packet holding an identity byte, a state byte and an item id string.
 * The serializers build it through the private parameterless constructor.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Consume : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitlyAttribute]
        private Consume() { }

        public Consume(byte identity, byte state, string itemId)
        {
            Identity = identity;
            State = state;
            ItemId = itemId;
        }

        [ProtoMember(1)]
        [JsonProperty("identity")]
        public byte Identity { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("state")]
        public byte State { get; private set; }

        /// <summary>
        /// A string id, the same type as ItemDef.Id.
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("item_id")]
        public string ItemId { get; private set; }
    }
}

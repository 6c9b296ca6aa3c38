/*
 * Serializable trap record holding an id, an item id, the byte of the emitting actor and a
 * position, all set through the constructor. The private parameterless constructor exists for the
 * serializers.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.World
{
    [ProtoContract]
    public class TrapHook : IJsonSerializable
    {
        [UsedImplicitly]
        private TrapHook()
        {
        }

        public TrapHook(string id, string itemId, byte emitter, Position position)
        {
            Id = id;
            ItemId = itemId;
            Emitter = emitter;
            Position = position;
        }

        [ProtoMember(1)]
        [JsonProperty("id")]
        public string Id { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("item_id")]
        public string ItemId { get; private set; }

        /// <summary>
        /// The JSON key for Emitter is identity rather than the property name. Changing that key
        /// changes the stored shape.
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("identity")]
        public byte Emitter { get; private set; }

        [ProtoMember(4)]
        [JsonProperty("position")]
        public Position Position { get; private set; }
    }
}

/*
 * Describes a trap action by item id, state byte and position, under protobuf fields 1 to 3. The
 * state values match the other staged item actions.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Trap : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Trap()
        {
        }

        public Trap(string itemId, byte state, Position position)
        {
            ItemId = itemId;
            State = state;
            Position = position;
        }
        
        /// <summary>
        /// These are the values for State; the constructor stores any byte it is given without
        /// checking it.
        /// </summary>
        public const byte Start = 1;
        public const byte Interrupt = 2;
        public const byte Complete = 3;
        
        [ProtoMember(1), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(2), JsonProperty("state")]
        public byte State { get; private set; }
        
        /// <summary>
        /// Position is marked CanBeNull, so code reading a trap packet must handle a missing
        /// position.
        /// </summary>
        [ProtoMember(3), JsonProperty("position"), CanBeNull]
        public Position Position { get; private set; }
    }
}

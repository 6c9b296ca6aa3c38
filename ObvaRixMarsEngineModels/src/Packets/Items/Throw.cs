/*
 * Describes throwing an item toward a position with an int delay, carried as protobuf fields 1 to
 * 3 and JSON keys item_id, position and delay.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Throw : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Throw()
        {
        }

        public Throw(string itemId, Position position, int delay)
        {
            ItemId = itemId;
            Position = position;
            Delay = delay;
        }
        
        [ProtoMember(1), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(2), JsonProperty("position")]
        public Position Position { get; private set; }
        
        /// <summary>
        /// The constructor stores any int here, including zero or negative values, without checking
        /// it.
        /// </summary>
        [ProtoMember(3), JsonProperty("delay")]
        public int Delay { get; private set; }
    }
}

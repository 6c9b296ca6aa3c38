/*
 * Describes a spray action as a state byte and a position, under protobuf fields 1 and 2 and JSON
 * keys state and position.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Spray : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// Unlike most packets here, this constructor is public, so code can create an empty Spray
        /// with State 0 and a null Position.
        /// </summary>
        [UsedImplicitly]
        public Spray()
        {
        }

        public Spray(byte state, Position position)
        {
            State = state;
            Position = position;
        }
        
        public const byte Start = 1;
        public const byte Interrupt = 2;
        public const byte Complete = 3;
        
        [ProtoMember(1), JsonProperty("state")]
        public byte State { get; private set; }
        
        [ProtoMember(2), JsonProperty("position")]
        public Position Position { get; private set; }
    }
}

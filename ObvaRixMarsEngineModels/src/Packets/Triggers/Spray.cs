/*
 * Announces a spray by identity with a state byte and a position, under protobuf tags 1 to 3.
 * Unlike the item Spray, it names who sprayed and declares no state constants.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Spray : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Spray()
        {
        }
        
        /// <summary>
        /// Values are stored as given; nothing checks the state or the position.
        /// </summary>
        public Spray(byte identity, byte state, Position position)
        {
            Identity = identity;
            State = state;
            Position = position;
        }
        
        [ProtoMember(1), JsonProperty("identity")]
        public byte Identity { get; private set; }
        
        [ProtoMember(2), JsonProperty("state")]
        public byte State { get; private set; }
        
        [ProtoMember(3), JsonProperty("position")]
        public Position Position { get; private set; }
    }
}

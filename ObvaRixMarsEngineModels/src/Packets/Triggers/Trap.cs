/*
 * Reports a trap state change for an identity with only two byte fields, under protobuf tags 1 and
 * 2. Unlike the item Trap, it has no item id or position.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Trap : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Trap()
        {
        }
        
        public Trap(byte identity, byte state)
        {
            Identity = identity;
            State = state;
        }
        
        [ProtoMember(1), JsonProperty("identity")]
        public byte Identity { get; private set; }
        
        [ProtoMember(2), JsonProperty("state")]
        public byte State { get; private set; }
    }
}

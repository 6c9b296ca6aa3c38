/*
 * Protobuf and JSON packet holding one target identity byte. The private parameterless constructor
 * lets the serializers create an instance and then fill the private setter.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    [ProtoContract]
    public class Melee : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitlyAttribute]
        private Melee() { }

        public Melee(byte targetIdentity)
        {
            TargetIdentity = targetIdentity;
        }

        [ProtoMember(1)]
        [JsonProperty("target_identity")]
        public byte TargetIdentity { get; private set; }
    }
}

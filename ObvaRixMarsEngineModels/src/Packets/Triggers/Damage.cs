/*
 * Protobuf and JSON trigger packet from one emitter identity to one target identity, with an int
 * health value and a critical flag. The serializers fill it through the private setters.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Damage : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitlyAttribute]
        private Damage() { }

        public Damage(byte emitter, byte target, int health, bool critical)
        {
            this.Emitter = emitter;
            this.Target = target;
            this.Health = health;
            Critical = critical;
        }

        [ProtoMember(1)]
        [JsonProperty("emitter")]
        public byte Emitter { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("target")]
        public byte Target { get; private set; }

        /// <summary>
        /// Signed int with no check here, so both the sign and the range come from whoever builds
        /// the packet.
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("health")]
        public int Health { get; private set; }

        [ProtoMember(4)]
        [JsonProperty("critical")]
        public bool Critical { get; private set; }
    }
}

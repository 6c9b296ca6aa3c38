/*
 * Protobuf and JSON trigger packet carrying an identity byte, a state byte and a free string id.
 * The serializers build it through the private constructor.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Disarm : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Disarm() { }

        public Disarm(byte identity, byte state, string id)
        {
            Identity = identity;
            State = state;
            Id = id;
        }

        [ProtoMember(1)]
        [JsonProperty("identity")]
        public byte Identity { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("state")]
        public byte State { get; private set; }

        /// <summary>
        /// Plain string, not checked against any definition table here.
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("id")]
        public string Id { get; private set; }
    }
}

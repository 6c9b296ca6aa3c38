/*
 * Protobuf and JSON trigger packet that pairs an identity byte with a HiveResults object. The
 * private parameterless constructor lets the serializers create it.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets.Meta;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Death : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Death() { }

        public Death(byte identity, HiveResults results)
        {
            this.Identity = identity;
            Results = results;
        }

        [ProtoMember(1)]
        [JsonProperty("identity")]
        public byte Identity { get; private set; }

        /// <summary>
        /// Stored by reference as passed in. Null is not rejected here.
        /// </summary>
        [ProtoMember(2)]
        [JsonProperty("results")]
        public HiveResults Results { get; private set; }
    }
}

/*
 * Protobuf and JSON trigger packet with the same shape as Death: an identity byte plus a
 * HiveResults object. It is filled through private setters.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ObvaRix.Mars.Engine.Models.Packets.Meta;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class End : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private End() { }

        public End(byte identity, HiveResults results)
        {
            Identity = identity;
            Results = results;
        }

        [ProtoMember(1)]
        [JsonProperty("identity")]
        public byte Identity { get; private set; }

        /// <summary>
        /// Stored by reference. Null is not rejected here.
        /// </summary>
        [ProtoMember(2)]
        [JsonProperty("results")]
        public HiveResults Results { get; private set; }
    }
}

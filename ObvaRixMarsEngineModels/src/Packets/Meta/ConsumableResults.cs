/*
 * Pairs a consumable id with a count and serves as the list entry type in HiveResults and
 * MatchResults. Both setters are public, and the values start as null and 0.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta
{
    [ProtoContract]
    public class ConsumableResults : IJsonSerializable, ICompactSerializable
    {
        [UsedImplicitly]
        public ConsumableResults()
        {
        }
        
        [ProtoMember(1), JsonProperty("id")]
        public string Id { get; set; }
        
        [ProtoMember(2), JsonProperty("count")]
        public int Count { get; set; }
    }
}

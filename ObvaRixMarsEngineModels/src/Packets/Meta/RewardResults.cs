/*
 * Carries a single LevelUp flag, nested in HiveResults as field 13 and written as the JSON key
 * levelup; it defaults to false.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta
{
    [ProtoContract]
    public class RewardResults : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        public RewardResults()
        {
        }
        
        [ProtoMember(1), JsonProperty("levelup")]
        public bool LevelUp { get; set; }
    }
}

/*
 * Collects one player's hive results: rewards, consumable use, killer, item, place and kills, plus
 * a nested RewardResults and a Json string. Every setter is public, so the object is filled
 * property by property after construction. Each property has a protobuf tag from 1 to 14 and a
 * JSON key.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta
{
    [ProtoContract]
    public class HiveResults : IJsonSerializable, ICompactSerializable
    {
        [UsedImplicitly]
        public HiveResults()
        {
            // Starting with an empty list lets code add consumable entries without a null check,
            // unless the property is later set to null.
            ConsumableReduces = new List<ConsumableResults>();
        }
        
        [ProtoMember(1), JsonProperty("player_id")]
        public string PlayerId { get; set; }
        
        [ProtoMember(2), JsonProperty("identity")]
        public byte Identity { get; set; }
        
        [ProtoMember(3), JsonProperty("xp")]
        public int Exp { get; set; }
        
        [ProtoMember(4), JsonProperty("soft")]
        public int Soft { get; set; }

        /// <summary>
        /// JSON keys do not follow the property names here: Exp is written as xp, Honor as points,
        /// and Rating as the camelCase key ratingPoints.
        /// </summary>
        [ProtoMember(5), JsonProperty("points")]
        public int Honor { get; set; }

        [ProtoMember(6), JsonProperty("ratingPoints")]
        public int Rating { get; set; }
        
        [ProtoMember(7), JsonProperty("consumable_reduce")]
        public List<ConsumableResults> ConsumableReduces { get; set; }
        
        [ProtoMember(8), JsonProperty("killer")]
        public byte Killer { get; set; }
        
        [ProtoMember(9), JsonProperty("item_id")]
        public string ItemId { get; set; }
        
        [ProtoMember(10), JsonProperty("place")]
        public int Place { get; set; }
        
        [ProtoMember(11), JsonProperty("kills")]
        public int Kills { get; set; }
        
        [ProtoMember(12), JsonProperty("hive_id")]
        public string HiveId { get; set; }
        
        [ProtoMember(13), JsonProperty("reward_results")]
        public RewardResults RewardResults { get; set; }
        
        [ProtoMember(14), JsonProperty("json")]
        public string Json { get; set; }
    }
}

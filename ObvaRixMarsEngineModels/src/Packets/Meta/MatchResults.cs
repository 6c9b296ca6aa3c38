/*
 * Holds a player's totals for a match: xp, soft, points, rating, consumable reductions and place,
 * under protobuf tags 1 to 6.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Meta
{
    [ProtoContract]
    public class MatchResults : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        public MatchResults()
        {
        }

        [ProtoMember(1), JsonProperty("xp")]
        public int Exp { get; set; }

        [ProtoMember(2), JsonProperty("soft")]
        public int Soft { get; set; }

        [ProtoMember(3), JsonProperty("points")]
        public int Honor { get; set; }

        [ProtoMember(4), JsonProperty("ratingPoints")]
        public int Rating { get; set; }

        /// <summary>
        /// This property has the same name as in HiveResults but uses the JSON key
        /// equipments_reduce. Unlike there, the list stays null until it is set.
        /// </summary>
        [ProtoMember(5), JsonProperty("equipments_reduce")]
        public List<ConsumableResults> ConsumableReduces { get; set; }

        [ProtoMember(6), JsonProperty("place")]
        public int Place { get; set; }
    }
}

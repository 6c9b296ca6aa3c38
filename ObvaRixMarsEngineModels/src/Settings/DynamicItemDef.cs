/*
 * Item stats that can travel in either compact protobuf form or JSON, and be turned into an
 * ItemDef for code that expects one. The conversion copies kind, subkind, armor, health and both
 * resources, and fills the remaining fields with fixed values.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Settings {
    /// <summary>
    /// The ProtoMember numbers below fix each property's wire tag; changing them would stop
    /// previously encoded data from decoding into the same fields.
    /// </summary>
    [ProtoContract]
    public class DynamicItemDef : ICompactSerializable, IJsonSerializable {
        [UsedImplicitly] public DynamicItemDef() { }

        /// <summary>
        /// Item type
        /// </summary>
        [ProtoMember(1)]
        [JsonProperty("type")]
        public string Kind { get; set; }

        /// <summary>
        /// Item subtype
        /// </summary>
        [ProtoMember(2)]
        [JsonProperty("subtype")]
        public string Subkind { get; set; }

        /// <summary>
        /// Item armor
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("armor")]
        public int Armor { get; set; }

        /// <summary>
        /// Item health
        /// </summary>
        [ProtoMember(4)]
        [JsonProperty("health")]
        public int Health { get; set; }

        /// <summary>
        /// Item resource1
        /// </summary>
        [ProtoMember(5)]
        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        /// <summary>
        /// Item resource2
        /// </summary>
        [ProtoMember(6)]
        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }
    }

    public static class DynamicItemDefExtentions {
        /// <summary>
        /// The result has an empty Id and Level -1; Db.FindItemDef builds it anew on each call for
        /// dynamic items, so it is never cached.
        /// </summary>
        public static ItemDef AsItemDef(this DynamicItemDef itemDef) {
            return new ItemDef {
                Id = string.Empty,
                Level = -1,
                Kind = itemDef.Kind,
                Subkind = itemDef.Subkind,
                Armor = itemDef.Armor,
                Health = itemDef.Health,
                Resource1 = itemDef.Resource1,
                Resource2 = itemDef.Resource2,
            };
        }
    }
}

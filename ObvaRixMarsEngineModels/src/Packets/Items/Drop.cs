/*
 * Lists the item ids dropped in one action, sent as protobuf field 1 and JSON key item_ids.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Drop : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Drop()
        {
        }

        /// <summary>
        /// The caller's list reference is stored directly, so later edits to that list show in the
        /// packet.
        /// </summary>
        public Drop(List<string> itemIds)
        {
            ItemIds = itemIds;
        }
        
        [ProtoMember(1), JsonProperty("item_ids")]
        public List<string> ItemIds { get; private set; }
    }
}

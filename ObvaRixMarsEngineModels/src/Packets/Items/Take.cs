/*
 * Asks to take an item, optionally from a drop box, with ItemId as field 1 and DropBoxId as field
 * 2.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Take : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Take()
        {
        }

        /// <summary>
        /// When no drop box is given, dropBoxId defaults to an empty string rather than null.
        /// </summary>
        public Take(string itemId, string dropBoxId = "")
        {
            ItemId = itemId;
            DropBoxId = dropBoxId;
        }
        
        [ProtoMember(1), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(2), JsonProperty("drop_box_id")]
        public string DropBoxId { get; private set; }
    }
}

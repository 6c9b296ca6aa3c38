/*
 * Reports the outcome of a take request: a result byte, the taking identity, the item and drop box
 * ids, and an optional DynamicItemDef from settings. ItemId and ItemDef may be null, while
 * DropBoxId carries no such mark.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Take : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Take()
        {
        }

        public Take(byte result, byte identity, [CanBeNull] string itemId, string dropBoxId, [CanBeNull] DynamicItemDef itemDef)
        {
            Result = result;
            Identity = identity;
            ItemId = itemId;
            DropBoxId = dropBoxId;
            ItemDef = itemDef;
        }
        
        /// <summary>
        /// Result is a raw byte with no constants declared here, so its values are set by the code
        /// that builds the packet.
        /// </summary>
        [ProtoMember(1), JsonProperty("result")]
        public byte Result { get; private set; }
        
        [ProtoMember(2), JsonProperty("identity")]
        public byte Identity { get; private set; }

        [CanBeNull]
        [ProtoMember(3), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(4), JsonProperty("drop_box_id")]
        public string DropBoxId { get; private set; }
        
        [CanBeNull]
        [ProtoMember(5), JsonProperty("item_def")]
        public DynamicItemDef ItemDef { get; private set; }
    }
}

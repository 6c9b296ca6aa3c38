/*
 * Records a kill as killer and target identity bytes plus an item id, which may be null in both
 * the constructor and the property.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Kill : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// UsedImplicitlyAttribute is the full name of the same UsedImplicitly marker used by the
        /// other packets.
        /// </summary>
        [UsedImplicitlyAttribute]
        private Kill()
        {
        }

        public Kill(byte killer, byte target, [CanBeNull] string itemId)
        {
            Killer = killer;
            Target = target;
            ItemId = itemId;
        }
        
        [ProtoMember(1), JsonProperty("killer")]
        public byte Killer { get; private set; }
        
        [ProtoMember(2), JsonProperty("target")]
        public byte Target { get; private set; }
        
        [CanBeNull]
        [ProtoMember(3), JsonProperty("item_id")]
        public string ItemId { get; private set; }
    }
}

/*
 * Describes equipping an item with a doll byte and two flags. Each value is serialized by its
 * protobuf field number and by a snake_case JSON key.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Equip : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Equip()
        {
        }

        /// <summary>
        /// Parameter order differs from field order: shallow is assigned before autoResolve here,
        /// but AutoResolve is field 3 and Shallow is field 4. Callers must pass autoResolve third
        /// and shallow fourth.
        /// </summary>
        public Equip(string itemId, byte doll, bool autoResolve, bool shallow)
        {
            ItemId = itemId;
            Doll = doll;
            Shallow = shallow;
            AutoResolve = autoResolve;
        }
        
        [ProtoMember(1), JsonProperty("item_id")]
        public string ItemId { get; private set; }
        
        [ProtoMember(2), JsonProperty("doll")]
        public byte Doll { get; private set; }
        
        [ProtoMember(3), JsonProperty("auto_resolve")]
        public bool AutoResolve { get; private set; }
        
        [ProtoMember(4), JsonProperty("shallow")]
        public bool Shallow { get; private set; }
    }
}

/*
 * Records an explosion event with the identity behind it, an emit id, a position, the list of
 * target bytes, a damage amount and a render flag, under protobuf tags 1 to 6.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Explode : ICompactSerializable, IJsonSerializable
    {
        /// <summary>
        /// The parameterless constructor is private and marked for reflection use, so code must
        /// build this packet with the six-argument constructor.
        /// </summary>
        [UsedImplicitly]
        private Explode()
        {
            
        }
        
        public Explode(byte identity, string emitId, Position position, List<byte> targets, int damage, bool render)
        {
            Identity = identity;
            EmitId = emitId;
            Position = position;
            Targets = targets;
            Damage = damage;
            Render = render;
        }
        
        [ProtoMember(1), JsonProperty("identity")]
        public byte Identity { get; private set; }
        
        [ProtoMember(2), JsonProperty("emit_id")]
        public string EmitId { get; private set; }
        
        [ProtoMember(3), JsonProperty("position")]
        public Position Position { get; private set; }
        
        /// <summary>
        /// Targets is a List&lt;byte&gt;, which Json.NET writes as an array of numbers; the byte[]
        /// in the item Explode packet is written as base64 instead.
        /// </summary>
        [ProtoMember(4), JsonProperty("targets")]
        public List<byte> Targets { get; private set; }
        
        [ProtoMember(5), JsonProperty("damage")]
        public int Damage { get; private set; }
        
        [ProtoMember(6), JsonProperty("render")]
        public bool Render { get; private set; }
    }
}

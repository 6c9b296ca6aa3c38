/*
 * Describes an assembly action as a state byte plus a formula id, mapped to protobuf field numbers
 * 1 and 2 and to the JSON keys state and formula_id.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Assemble : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Assemble()
        {
        }

        public Assemble(byte state, string formulaId)
        {
            State = state;
            FormulaId = formulaId;
        }
        
        /// <summary>
        /// These are the three values for State; the constructor stores any byte it is given
        /// without checking it.
        /// </summary>
        public const byte Start = 1;
        public const byte Interrupt = 2;
        public const byte Complete = 3;
        
        [ProtoMember(1), JsonProperty("state")]
        public byte State { get; private set; }
        
        [ProtoMember(2), JsonProperty("formula_id")]
        public string FormulaId { get; private set; }
    }
}

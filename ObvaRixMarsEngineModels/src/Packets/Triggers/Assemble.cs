/*
 * Protobuf and JSON trigger packet naming an identity byte, a state byte and a formula id string.
 * The private parameterless constructor lets the serializers create it.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Assemble : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitlyAttribute]
        private Assemble() { }

        public Assemble(byte identity, byte state, string formulaId)
        {
            Identity = identity;
            State = state;
            FormulaId = formulaId;
        }

        [ProtoMember(1)]
        [JsonProperty("identity")]
        public byte Identity { get; private set; }

        [ProtoMember(2)]
        [JsonProperty("state")]
        public byte State { get; private set; }

        /// <summary>
        /// Text id, not a number. It is compared with FormulaDef.Id strings.
        /// </summary>
        [ProtoMember(3)]
        [JsonProperty("formula_id")]
        public string FormulaId { get; private set; }
    }
}

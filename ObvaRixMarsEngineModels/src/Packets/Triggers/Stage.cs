/*
 * Signals a stage change with an int State, the current stage id and the next stage id. State uses
 * int constants here, unlike the byte states of the other packets.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Triggers
{
    [ProtoContract]
    public class Stage : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Stage()
        {
        }

        public Stage(int state, string id, string nextId)
        {
            State = state;
            Id = id;
            NextId = nextId;
        }

        /// <summary>
        /// Only Start and Shrink are defined; the constructor stores any int it is given.
        /// </summary>
        public const int Start = 1;
        public const int Shrink = 2;

        [ProtoMember(1), JsonProperty("state")]
        public int State { get; private set; }
        
        [ProtoMember(2), JsonProperty("id")]
        public string Id { get; private set; }
        
        [ProtoMember(3), JsonProperty("next_id")]
        public string NextId { get; private set; }
    }
}

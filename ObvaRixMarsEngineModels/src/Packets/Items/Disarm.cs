/*
 * Describes a disarm action by id and state. Unlike Assemble and Consume, the id is field 1 and
 * state is field 2, so swapping the tags would change the wire format.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ProtoBuf;
using ProtoBuf.Serializers;

namespace ObvaRix.Mars.Engine.Models.Packets.Items
{
    [ProtoContract]
    public class Disarm : ICompactSerializable, IJsonSerializable
    {
        [UsedImplicitly]
        private Disarm()
        {
        }

        public Disarm(string id, byte state)
        {
            Id = id;
            State = state;
        }
        
        /// <summary>
        /// These are the values for State, the same Start, Interrupt and Complete bytes used by the
        /// other staged actions.
        /// </summary>
        public const byte Start = 1;
        public const byte Interrupt = 2;
        public const byte Complete = 3;
        
        [ProtoMember(1), JsonProperty("id")]
        public string Id { get; private set; }
        
        [ProtoMember(2), JsonProperty("state")]
        public byte State { get; private set; }
    }
}

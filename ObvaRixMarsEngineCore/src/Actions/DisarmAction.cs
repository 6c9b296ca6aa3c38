/*
 * Holds an identity, a state byte and an id for a disarm; the constructor sets each value once and
 * outside code can only read them.
 */
using Models = ObvaRix.Mars.Engine.Models;
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class DisarmAction : IdentityAction
    {
        public byte State { get; private set; }
        public string Id { get; private set; }

        public DisarmAction(byte identity, byte state, string id) : base(identity)
        {
            State = state;
            Id = id;
        }
    }
}

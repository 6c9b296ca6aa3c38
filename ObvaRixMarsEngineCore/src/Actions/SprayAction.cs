/*
 * Carries an actor identity, a state byte and a position for a spray, each set once in the
 * constructor.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class SprayAction : IdentityAction
    {
        public byte State { get; private set; }
        public Packets.Position Position { get; private set; }

        public SprayAction(byte identity, byte state, Packets.Position position) : base(identity)
        {
            State = state;
            Position = position;
        }
    }
}

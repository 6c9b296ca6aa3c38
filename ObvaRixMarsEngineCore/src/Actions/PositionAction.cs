/*
 * Pairs an actor identity with a position; the constructor sets both once and outside code can
 * only read them.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class PositionAction : IdentityAction
    {
        public Packets.Position Position { get; private set; }

        public PositionAction(byte identity, Packets.Position position) : base(identity)
        {
            Position = position;
        }
    }
}

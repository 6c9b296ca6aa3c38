/*
 * Pairs an actor identity with a position; the constructor sets both once.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class DynamicAction : IdentityAction
    {
        public Packets.Position Position { get; private set; }

        public DynamicAction(byte identity, Packets.Position position) : base(identity)
        {
            Position = position;
        }
    }
}

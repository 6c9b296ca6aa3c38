/*
 * Pairs an actor identity with an orientation; the constructor parameter t becomes Orientation and
 * never changes afterwards.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class OrientationAction : IdentityAction
    {
        public Packets.Orientation Orientation { get; private set; }

        public OrientationAction(byte identity, Packets.Orientation t) : base(identity)
        {
            Orientation = t;
        }
    }
}

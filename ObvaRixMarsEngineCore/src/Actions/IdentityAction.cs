/*
 * Base for actions tied to one actor by a byte identity, 0 to 255, that is fixed at construction.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public abstract class IdentityAction : Action
    {
        public byte Identity { get; private set; }

        public IdentityAction(byte identity)
        {
            Identity = identity;
        }
    }
}

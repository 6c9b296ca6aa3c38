/*
 * Pairs the acting identity with a killer identity; both are bytes set once at construction.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class KillAction : IdentityAction
    {
        public byte Killer { get; private set; }

        public KillAction(byte identity, byte killer) : base(identity)
        {
            Killer = killer;
        }
    }
}

/*
 * Feeds TrapReducer, where State 1 starts the setup timer, 2 only notifies and 3 plants the trap;
 * other states do nothing there.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class TrapAction : IdentityAction
    {
        public byte State { get; private set; }
        public string ItemId { get; private set; }
        public Packets.Position Position { get; private set; }

        public TrapAction(byte identity, byte state, string itemId, Packets.Position position) : base(identity)
        {
            State = state;
            ItemId = itemId;
            Position = position;
        }
    }
}

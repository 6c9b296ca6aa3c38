/*
 * Holds what a throw needs: the acting identity, the item id, the target position and an integer
 * delay, all fixed at construction.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ThrowAction : IdentityAction
    {
        public string ItemId { get; private set; }
        public Packets.Position Position { get; private set; }
        public int Delay { get; private set; }

        public ThrowAction(byte identity, string itemId, Packets.Position position, int delay) : base(identity)
        {
            ItemId = itemId;
            Position = position;
            Delay = delay;
        }
    }
}

/*
 * Publishes trap events immediately through Next, each with the actor identity, a state byte, the
 * item id and the trap position, all fixed at construction.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class TrapTrigger : DirectTrigger<TrapTrigger.TrapTriggerArgs>
    {
        public class TrapTriggerArgs
        {
            public TrapTriggerArgs(byte identity, byte state, string itemId, Position position)
            {
                Identity = identity;
                State = state;
                ItemId = itemId;
                Position = position;
            }

            public byte Identity { get; private set; }
            public byte State { get; private set; }
            public string ItemId { get; private set; }
            public Position Position { get; private set; }
        }
    }
}

/*
 * Asks for an item to go into a doll slot of an actor; TrapReducer dispatches one with a null item
 * and autoResolve true to settle the trap slot.
 */
using Packets = ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class EquipAction : IdentityAction
    {
        public byte Doll { get; private set; }
        public string ItemId { get; private set; }
        public bool AutoResolve { get; private set; }
        public bool Shallow { get; private set; }

        /// <summary>
        /// Both autoResolve and shallow default to false when callers pass only identity, doll and
        /// item.
        /// </summary>
        public EquipAction(byte identity, byte doll, string itemId, bool autoResolve = false, bool shallow = false) : base(identity)
        {
            Doll = doll;
            ItemId = itemId;
            AutoResolve = autoResolve;
            Shallow = shallow;
        }
    }
}

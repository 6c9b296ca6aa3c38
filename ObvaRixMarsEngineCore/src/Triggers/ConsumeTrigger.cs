/*
 * Declares the consume trigger as a DirectTrigger whose events carry the consuming identity, a
 * state byte and the item id.
 */
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class ConsumeTrigger : DirectTrigger<ConsumeTrigger.ConsumeTriggerArgs>
    {
        
        /// <summary>
        /// Read-only after construction; the item id is stored as given, without any lookup or
        /// check.
        /// </summary>
        public class ConsumeTriggerArgs
        {
            
            public ConsumeTriggerArgs(byte identity, byte state, string itemId)
            {
                Identity = identity;
                State = state;
                ItemId = itemId;
            }
            
            public byte Identity { get; private set; }
            
            public byte State { get; private set; }
            
            public string ItemId { get; private set; }
        }
    }
}

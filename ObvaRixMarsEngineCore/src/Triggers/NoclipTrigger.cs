/*
 * Declares the noclip trigger, whose events carry an actor identity and an item id.
 */
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class NoclipTrigger : DirectTrigger<NoclipTrigger.NoclipTriggerArgs>
    {
        
        public class NoclipTriggerArgs
        {
            /// <summary>
            /// Both values are stored as given, and nothing here checks that the item exists.
            /// </summary>
            public NoclipTriggerArgs(byte identity, string itemId)
            {
                Identity = identity;
                ItemId = itemId;
            }
            
            public byte Identity { get; private set; }
            
            public string ItemId { get; private set; }
        }
    }
}

/*
 * Declares the drop trigger, whose args name the actor, the dropped item ids and an optional drop
 * box id.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class DropTrigger : DirectTrigger<DropTrigger.DropTriggerArgs>
    {
        
        public class DropTriggerArgs
        {
            
            /// <summary>
            /// itemIds is stored by reference, not copied, so later changes to that list show
            /// through ItemIds; dropBoxId may be null.
            /// </summary>
            public DropTriggerArgs(byte identity, List<string> itemIds, [CanBeNull]  string dropBoxId)
            {
                Identity = identity;
                ItemIds = itemIds;
                DropBoxId = dropBoxId;
            }
            
            public byte Identity { get; private set; }
            
            public List<string> ItemIds { get; private set; }
            
            [CanBeNull]
            public string DropBoxId { get; private set; }
        }
    }
}

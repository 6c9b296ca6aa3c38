/*
 * Declares the equip trigger, whose events describe one equip attempt: the outcome flag, the
 * actor, a doll byte, the item id and two extra flags.
 */
using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class EquipTrigger : DirectTrigger<EquipTrigger.EquipTriggerArgs>
    {
        
        public class EquipTriggerArgs
        {
            
            /// <summary>
            /// All six values are stored as given; the flags are not checked against each other or
            /// against the item.
            /// </summary>
            public EquipTriggerArgs(bool success, byte identity, byte doll, string itemId, bool shallow, bool autoResolve)
            {
                Success = success;
                Identity = identity;
                Doll = doll;
                ItemId = itemId;
                Shallow = shallow;
                AutoResolve = autoResolve;
            }
            
            public bool Success { get; private set; }
            
            public byte Identity { get; private set; }
            
            public byte Doll { get; private set; }
            
            public string ItemId { get; private set; }
            
            public bool Shallow { get; private set; }
            
            public bool AutoResolve { get; private set; }
        }
    }
}

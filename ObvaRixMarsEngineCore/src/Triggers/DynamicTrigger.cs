/*
 * Declares the dynamic trigger, whose events carry an emitter identity and a list of world items.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class DynamicTrigger : DirectTrigger<DynamicTrigger.DynamicTriggerArgs>
    {
        
        public class DynamicTriggerArgs
        {
            
            /// <summary>
            /// items is kept by reference, so the args share the caller's list rather than holding
            /// a copy.
            /// </summary>
            public DynamicTriggerArgs(byte emitter, List<WorldItem> items)
            {
                Emitter = emitter;
                Items = items;
            }
            
            public byte Emitter { get; private set; }
            
            public List<WorldItem> Items { get; private set; }
        }
    }
}

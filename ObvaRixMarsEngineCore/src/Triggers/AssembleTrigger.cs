/*
 * Declares the assemble trigger as a DirectTrigger whose events carry an AssembleTriggerArgs: an
 * actor identity, a state byte and a formula id.
 */
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class AssembleTrigger : DirectTrigger<AssembleTrigger.AssembleTriggerArgs>
    {
        
        /// <summary>
        /// Values are set once in the constructor and passed through unchecked, including the raw
        /// State byte.
        /// </summary>
        public class AssembleTriggerArgs
        {
            
            public AssembleTriggerArgs(byte identity, byte state, string formulaId)
            {
                Identity = identity;
                State = state;
                FormulaId = formulaId;
            }
            
            public byte Identity { get; private set; }
            
            public byte State { get; private set; }
            
            public string FormulaId { get; private set; }
        }
    }
}

/*
 * Declares the disarm trigger as a DirectTrigger whose events carry an actor identity, a state
 * byte and an id.
 */
using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class DisarmTrigger : DirectTrigger<DisarmTrigger.DisarmTriggerArgs>
    {
        
        /// <summary>
        /// Read-only after construction; all three values are stored exactly as passed.
        /// </summary>
        public class DisarmTriggerArgs
        {
            
            public DisarmTriggerArgs(byte identity, byte state, string id)
            {
                Identity = identity;
                State = state;
                Id = id;
            }
            
            public byte Identity { get; private set; }
            
            public byte State { get; private set; }
            
            public string Id { get; private set; }
        }
    }
}

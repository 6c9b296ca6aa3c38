/*
 * Declares the spray trigger, whose events carry an actor identity, a state byte and a position.
 */
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class SprayTrigger : DirectTrigger<SprayTrigger.SprayTriggerArgs>
    {
        
        /// <summary>
        /// Read-only after construction; the Position object is held by reference rather than
        /// copied.
        /// </summary>
        public class SprayTriggerArgs
        {
            
            public SprayTriggerArgs(byte identity, byte state, Position position)
            {
                Identity = identity;
                State = state;
                Position = position;
            }
            
            public byte Identity { get; private set; }
            
            public byte State { get; private set; }
            
            public Position Position { get; private set; }
        }
    }
}

/*
 * Declares the projectile trigger, whose events carry the emitter, the target, a health value and
 * a critical-hit flag.
 */
using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class ProjectileTrigger : DirectTrigger<ProjectileTrigger.ProjectileTriggerArgs>
    {
        
        public class ProjectileTriggerArgs
        {
            /// <summary>
            /// Values are stored as passed; health is a plain int, so any value, including zero or
            /// a negative one, is accepted.
            /// </summary>
            public ProjectileTriggerArgs(byte emitter, byte target, int health, bool critical)
            {
                Emitter = emitter;
                Target = target;
                Health = health;
                Critical = critical;
            }
            
            public byte Emitter { get; private set; }
            
            public byte Target { get; private set; }
            
            public int Health { get; private set; }
            
            public bool Critical { get; private set; }
        }
    }
}

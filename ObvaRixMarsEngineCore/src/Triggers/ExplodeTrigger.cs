/*
 * Declares the explode trigger. Its events carry the source identity, an emit id, the position,
 * the identities of the targets that were hit, a damage amount and a render flag.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class ExplodeTrigger : DirectTrigger<ExplodeTrigger.ExplodeTriggerArgs>
    {
        
        public class ExplodeTriggerArgs
        {
            
            /// <summary>
            /// targets is stored by reference and shares the caller's list. damage is a plain int
            /// with no range check here, so any value, including zero or a negative one, passes
            /// through.
            /// </summary>
            public ExplodeTriggerArgs(
                byte identity, 
                string emitId, 
                Position position, 
                List<byte> targets, 
                int damage, 
                bool render)
            {
                Identity = identity;
                EmitId = emitId;
                Position = position;
                Targets = targets;
                Damage = damage;
                Render = render;
            }
            
            public byte Identity { get; private set; }
            
            public string EmitId { get; private set; }
            
            public Position Position { get; private set; }
            
            public List<byte> Targets { get; private set; }
            
            public int Damage { get; private set; }
            
            public bool Render { get; private set; }
        }
    }
}

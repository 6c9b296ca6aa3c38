/*
 * Declares the kill trigger, whose events name the killer, the target and, optionally, the item
 * involved.
 */
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class KillTrigger : DirectTrigger<KillTrigger.KillTriggerArgs>
    {
        
        public class KillTriggerArgs
        {
            /// <summary>
            /// Named Killer values, stored as bytes so they fit the same field as an actor
            /// identity.
            /// </summary>
            public const byte KillerSqueeze = 54;
            
            public const byte KillerDisconnect = 55;

            private readonly byte killer;
            private readonly byte target;
            private readonly Item item;

            /// <summary>
            /// Fields are readonly and exposed through getters, so the args cannot change after
            /// construction.
            /// </summary>
            public KillTriggerArgs(byte killer, byte target, [CanBeNull] Item item)
            {
                this.killer = killer;
                this.target = target;
                this.item = item;
            }

            public byte Killer => killer;

            public byte Target => target;

            /// <summary>
            /// Null when the kill involved no item.
            /// </summary>
            [CanBeNull]
            public Item Item => item;
        }
    }
}

/*
 * Declares the squeeze trigger, whose events are Squeeze values.
 */
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class SqueezeTrigger : DirectTrigger<Squeeze>
    {
    }
}

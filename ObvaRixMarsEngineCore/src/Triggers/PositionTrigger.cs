/*
 * Declares the position trigger, whose events carry only a byte value.
 */
using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    
    public class PositionTrigger : DirectTrigger<byte>
    {
    }
}

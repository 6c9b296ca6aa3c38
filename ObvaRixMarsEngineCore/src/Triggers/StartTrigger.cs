/*
 * Emits one Unit once the world's StartsAfter countdown for the current time reaches zero or
 * below, then sets Off.
 */
using UniRx;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class StartTrigger : Trigger<Unit>
    {
        public override void Step(Engine engine)
        {
            if (engine.World.StartsAfter(engine.CurrentMillis()) <= 0)
            {
                Subject.OnNext(Unit.Default);
                Off = true;
            }
        }
    }
}

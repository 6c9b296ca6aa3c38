/*
 * Reports each actor the first time a step finds it dead. On that step it dispatches a
 * DynamicAction at the actor's position, then a DropAction for its whole inventory, and then
 * publishes the actor's identity.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class DeathTrigger : Trigger<byte>
    {
        /// <summary>
        /// Identities already reported. The list is never cleared, so each identity is reported at
        /// most once per trigger instance.
        /// </summary>
        private readonly List<byte> notified = new List<byte>();
        
        public override void Step(Engine engine)
        {
            if (engine.World.Actors.IsNullOrEmpty())
            {
                return;
            }

            foreach (var actor in engine.World.Actors)
            {
                if (!actor.Dead() || notified.Contains(actor.Identity))
                {
                    continue;
                }
                
                notified.Add(actor.Identity);
                
                var position = actor.Orientation.Position;
                engine.Dispatch(new DynamicAction(actor.Identity, position));

                // A null inventory counts as empty, and an empty inventory dispatches no
                // DropAction.
                var inventory = actor.Inventory ?? new List<Models.Commons.Item>();
                var itemIds = inventory.Select(i => i.Id).ToList();
                if (!itemIds.IsNullOrEmpty())
                {
                    engine.Dispatch(new DropAction(actor.Identity, itemIds, dropResources: true));
                }
                Subject.OnNext(actor.Identity);
            }
        }
    }
}

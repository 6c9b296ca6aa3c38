/*
 * Handles an actor throwing an item from its inventory: the item is moved into the actor's
 * throwable buffer, the throwable doll slot is cleared, the throw is announced and an EquipAction
 * with no item is dispatched for that slot. When the item has a definition, a timer is started for
 * the detonation delay plus the action's extra delay, and on expiry Explode collects every living
 * actor other than the thrower within the blast radius and dispatches an ExplodeAction. Items not
 * found in the inventory are ignored without any trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class ThrowReducer : Reducer<ThrowAction>
    {
        public override void Reduce(Engine current, ThrowAction action)
        {
            var trigger = current.GetTrigger<ThrowTrigger>();
            var actor = current.World.FindActor(action.Identity);
            if (actor == null) return;
            var actorInventory = actor.Inventory ?? new List<Item>();
            var doll = actor.Doll ?? new List<DollItem>();
            var throwables = actor.ThrowableBuffer ?? new List<Item>();
            var throwable = actorInventory.FirstOrDefault(i => i.Id == action.ItemId);
            if (throwable != null)
            {
                actorInventory.RemoveAll(i => i.Id == action.ItemId);
                doll.RemoveAll(i => i.DollType == ActorDefines.DollThrowable);
                throwables.Add(throwable);
                trigger.Next(new ThrowTrigger.ThrowTriggerArgs(true, action.Identity, action.ItemId, action.Position));
                var throwEquip = new EquipAction(action.Identity, ActorDefines.DollThrowable, null, true, false);
                current.Dispatch(throwEquip);
                var itemDef = current.Db.FindItemDef(throwable);
                if (itemDef != null)
                {
                    // DetonationDelay is scaled from seconds to milliseconds and action.Delay is
                    // added as milliseconds; for example 1.5 and 200 give 1700 ms.
                    var delay = (int) (itemDef.DetonationDelay * 1000) + action.Delay;
                    var timeout = TimeSpan.FromMilliseconds(delay);
                    var radius = itemDef.BlastRadius;
                    Engine.Timer(timeout, () => Explode(current, action, radius));
                }
            }
        }

        private static void Explode(Engine current, ThrowAction action, float radius)
        {
            // Runs when the timer fires, so positions and dead state are read at detonation time,
            // not at throw time; distances are measured from the throw position.
            var hit = current.World.Actors.ToList().Where(actor =>
            {
                var distance = Position.Distance(action.Position, actor.Orientation.Position);
                return action.Identity != actor.Identity && !actor.Dead() && distance <= radius;
            }).Select(actor => actor.Identity).ToArray();
            current.Dispatch(new ExplodeAction(action.Identity, action.ItemId, action.Position, hit));
        }
    }
}

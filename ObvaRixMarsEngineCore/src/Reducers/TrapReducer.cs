/*
 * Runs the trap lifecycle for each actor identity. State 1 starts a timer from the item's setup
 * delay, and that timer later dispatches state 3. State 2 only notifies. State 3 moves the item
 * from the actor into the world's trap list. Timers are kept per identity and cancelled by the
 * next trap action for that identity, and handled states are reported to the TrapTrigger.
 */
using System;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class TrapReducer : Reducer<Actions.TrapAction>
    {
        readonly System.Collections.Generic.Dictionary<byte, IDisposable> trapDisposables = new System.Collections.Generic.Dictionary<byte, IDisposable>();

        // ----------------------------------------------------------------------------------------
        // --------------------------------------------------------------------- INTERFACE IREDUCER
        // ----------------------------------------------------------------------------------------

        public override void Reduce(Engine current, Actions.TrapAction action)
        {
            Triggers.TrapTrigger trap = current.GetTrigger<Triggers.TrapTrigger>();
            Models.World.Actor actor = current.World.FindActor(action.Identity);
            // An unknown actor returns before the timer cancel below, so any pending timer for
            // that identity still fires.
            if (null == actor)
                return;

            // ------------------------------------------------------------------- Cancel trap timer
            if (trapDisposables.ContainsKey(action.Identity))
            {
                // Any action for this identity disposes its pending timer, so a state 2 that
                // arrives before the delay ends also stops the state 3 that the timer would
                // dispatch.
                trapDisposables[action.Identity].Dispose();
                trapDisposables.Remove(action.Identity);
            }

            if (1 == action.State)
            {
                // ------------ Create timer for the Set Trap process, when finished it become Armed
                Models.Settings.ItemDef itemDef = current.Db.FindItemDef(action.ItemId);
                // Without an item definition, no timer is started and no trigger is issued.
                if (null == itemDef)
                    return;
                // SetupDelay is read as seconds; for example, a value of 3 makes the timer
                // dispatch state 3 three seconds later.
                TimeSpan delay = TimeSpan.FromSeconds(itemDef.SetupDelay);
                IDisposable timer = Engine.Timer(delay, () =>
                {
                    current.Dispatch(new Actions.TrapAction(action.Identity, state: 3, itemId: action.ItemId, position: action.Position));
                });
                trapDisposables[action.Identity] = timer;
                trap.Next(new Triggers.TrapTrigger.TrapTriggerArgs(action.Identity, action.State, action.ItemId, action.Position));
            }
            else if (2 == action.State)
            {
                trap.Next(new Triggers.TrapTrigger.TrapTriggerArgs(action.Identity, action.State, action.ItemId, action.Position));
            }
            else if (3 == action.State)
            {
                // ------------------------------------ Remove the planted trap from the inventory
                System.Collections.Generic.List<Models.Commons.Item> inventory = actor.Inventory ?? new System.Collections.Generic.List<Models.Commons.Item>();
                // A null Inventory or Doll becomes a new local list, so an actor without an
                // inventory has nothing found and nothing planted.
                System.Collections.Generic.List<Models.World.DollItem> doll = actor.Doll ?? new System.Collections.Generic.List<Models.World.DollItem>();

                Models.Commons.Item item = inventory.FirstOrDefault(i => i.Id == action.ItemId);
                if (null != item)
                {
                    // Every inventory entry with this id is removed, not only the first one found.
                    inventory.RemoveAll(i => i.Id == action.ItemId);

                    // Remove from doll
                    doll.RemoveAll(i => i.DollType == ActorDefines.DollTrap);
                    // The trap slot is emptied locally first, then an equip of no item with
                    // autoResolve lets the equip handling settle the slot.
                    current.Dispatch(new Actions.EquipAction(action.Identity, ActorDefines.DollTrap, null, true));

                    // Add to the trap queue
                    if (null == current.World.Traps)
                        current.World.Traps = new System.Collections.Generic.List<Models.World.TrapHook>();
                    current.World.Traps.Add(new Models.World.TrapHook(Utils.Randoms.RandomStringSimple(8), action.ItemId, action.Identity, action.Position));
                }
                // State 3 is announced even when the item was missing from the inventory; other
                // state values only cancel the timer.
                trap.Next(new Triggers.TrapTrigger.TrapTriggerArgs(action.Identity, action.State, action.ItemId, action.Position));
            }
        }
    }
}

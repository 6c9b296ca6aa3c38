/*
 * Handles assemble actions for an actor in three states: state 1 starts a timer of the formula's
 * AssemblesAfter seconds that dispatches the same action in state 3, state 2 only republishes, and
 * state 3 builds the output item, swaps it into the inventory, charges resources, updates tracker
 * counters and may equip the result. Pending timers are kept per actor identity, so each actor has
 * at most one scheduled assembly. Every handled state is announced through AssembleTrigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class AssembleReducer : Reducer<AssembleAction>
    {
        public override void Reduce(Engine current, AssembleAction action)
        {
            var trigger = current.GetTrigger<AssembleTrigger>();
            // Unknown identities are ignored, and any pending timer for them stays in place.
            Actor actor = current.World.FindActor(action.Identity);
            if (actor == null)
            {
                return;
            }
            
            // Runs for every state, including the state 3 action the timer itself dispatches, so a
            // newer state 1 replaces the old timer instead of adding a second one.
            if (assembleDisposables.ContainsKey(action.Identity))
            {
                assembleDisposables[action.Identity].Dispose();
                assembleDisposables.Remove(action.Identity);
            }

            List<Formula> fetchFormulas = current.Db.FetchActorFormulas(actor.Identity);
            Formula formula =
                fetchFormulas.FirstOrDefault(i => i.Id == action.FormulaId);
            // This is checked before the state branches, so even a timer-driven state 3 ends here
            // when the actor has no space and the formula's FrameDefId is "-1": TakeTrigger gets
            // result 2, AssembleTrigger gets state 2, and nothing is built. An unknown FormulaId
            // skips this check, and states 1 and 3 then do nothing.
            if (formula != null && !TakeReducer.HasSpace(current.Db, actor, null) && formula.FrameDefId == "-1")
            {
                var take = current.GetTrigger<TakeTrigger>();
                take.Next(
                    new TakeTrigger.TakeTriggerArgs(2, action.Identity,
                        null, null, null));
                trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity,
                    2, action.FormulaId));
                return;
            }

            if (1 == action.State)
            {
                if (formula != null)
                {
                    // The callback re-enters the engine through Dispatch with state 3, so assembly
                    // completes in this same method after the delay; for example, AssemblesAfter 5
                    // builds the item 5 seconds later unless the timer is cancelled first.
                    IDisposable disposable = Engine.Timer(TimeSpan.FromSeconds(formula.AssemblesAfter),
                        () => { current.Dispatch(new AssembleAction(action.Identity, 3, action.FormulaId)); });
                    assembleDisposables[action.Identity] = disposable;
                    trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, action.State,
                        action.FormulaId));
                }
            }
            else if (2 == action.State)
            {
                trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, action.State,
                    action.FormulaId));
            }
            else if (3 == action.State)
            {
                if (formula != null)
                {
                    // A null inventory gets a new list, which is assigned to the actor once the
                    // output item is added.
                    var oldInventory = actor.Inventory ?? new List<Item>();
                    // The frame is the first inventory item whose def id equals the formula's
                    // FrameDefId; if none matches, frameItem stays null and assembly goes on
                    // without consuming a frame.
                    Item frameItem = oldInventory.FirstOrDefault(item =>
                    {
                        var itemDef = current.Db.FindItemDef(item);
                        return itemDef != null && itemDef.Id == formula.FrameDefId;
                    });
                    // First throws when the settings hold no def with the formula's
                    // OutputItemDefId, so that def must exist.
                    var outputItemDef = current.World.SettingsDef.Items.First(i => i.Id == formula.OutputItemDefId);
                    Item outputItem = Models.World.Hive.Db.Assemble(formula, frameItem, outputItemDef);
                    if (frameItem != null)
                    {
                        oldInventory.RemoveAll(i => i.Id == frameItem.Id);
                    }

                    oldInventory.Add(outputItem);
                    actor.Inventory = oldInventory;
                    // The formula's Resource1 and Resource2 costs are charged only here, at
                    // completion, and not when the timer starts.
                    actor.Resource1 -= formula.Resource1;
                    actor.Resource2 -= formula.Resource2;
                    current.Tracker.Increment(action.Identity, Keys.Assemble, 1);
                    if (outputItemDef.Kind == "weapon")
                    {
                        current.Tracker.Increment(action.Identity, Keys.AssembleWeapon, 1);
                    }

                    if (outputItemDef.Id == "2000")
                    {
                        // Every fetched formula with output "2000" and a nonzero count is
                        // decremented, not only the one used, and each adds one AssembleConsumable
                        // count; for example, counts 3 and 1 become 2 and 0.
                        fetchFormulas.ForEach(f =>
                        {
                            if (f.OutputItemDefId == "2000" && f.Count != 0)
                            {
                                // Count is clamped at zero; formulas with a count of 0 are skipped
                                // and not tracked. The count is kept on the hive actor's consumable,
                                // which the formula is fetched from anew on every call.
                                var consumable = current.Db.Hive.Actors.First(a => a.Identity == action.Identity).Consumables.First(c => c.Id == f.Id);
                                // The new count goes to the hive actor's consumable whose Id
                                // matches the formula, and First throws if that actor or
                                // consumable is missing.
                                consumable.Count = Math.Max(f.Count - 1, 0);
                                current.Tracker.Increment(action.Identity, Keys.AssembleConsumable, 1);
                            }
                        });
                    }

                    // This is published before the equip actions below are dispatched.
                    trigger.Next(new AssembleTrigger.AssembleTriggerArgs(action.Identity, action.State,
                        action.FormulaId));

                    var oldDoll = actor.Doll ?? new List<DollItem>();
                    if (frameItem != null) // found frame
                    {
                        // The frame was already removed from the inventory, but a doll slot may
                        // still hold it, and the output is equipped into that same slot.
                        DollItem frameEquipItem = oldDoll.FirstOrDefault(e => e.Item != null && e.Item.Id == frameItem.Id);
                        if (frameEquipItem != null)
                        {
                            current.Dispatch(new EquipAction(action.Identity, frameEquipItem.DollType,
                                outputItem.Id, false, false));
                        }
                    }
                    else // is consumable
                    {
                        if ("consumable" == outputItemDef.Kind)
                        {
                            // A consumable built without a frame is equipped only when no doll
                            // item occupies the DollConsumable slot; otherwise it stays in the
                            // inventory.
                            bool free = oldDoll.FirstOrDefault(i => i.DollType == ActorDefines.DollConsumable) == null;
                            if (free)
                            {
                                current.Dispatch(new EquipAction(action.Identity, ActorDefines.DollConsumable,
                                    outputItem.Id, false, false));
                            }
                        }
                    }
                }
            }
        }

        private readonly Dictionary<byte, IDisposable> assembleDisposables = new Dictionary<byte, IDisposable>();
    }
}

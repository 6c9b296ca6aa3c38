/*
 * Runs a timed item-consumption flow for one actor, keyed by its identity byte. A Start schedules
 * a timer that later dispatches a Complete for the same actor and item; an Interrupt only notifies
 * listeners. Every action first cancels that actor's pending timer, so an Interrupt or a new Start
 * replaces the earlier one. When the actor is already at full health, each action is turned into
 * an Interrupt notice instead. A Complete heals by the item's first effect value, caps health at
 * the maximum, and removes the item from the inventory and doll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using Consume = ObvaRix.Mars.Engine.Models.Packets.Items.Consume;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class ConsumeReducer : Reducer<ConsumeAction>
    {
        /// <summary>
        /// Holds one pending completion timer per actor identity; an entry is replaced or disposed
        /// on that actor's next action.
        /// </summary>
        private readonly Dictionary<byte, IDisposable> consumeDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, ConsumeAction action)
        {
            var trigger = current.GetTrigger<ConsumeTrigger>();

            var actor = current.World.FindActor(action.Identity);
            if (null == actor)
            {
                return;
            }

            // Cancelling here stops a stale timer from dispatching a Complete after an Interrupt
            // or a restarted Start.
            if (consumeDisposables.ContainsKey(action.Identity))
            {
                consumeDisposables[action.Identity].Dispose();
                consumeDisposables.Remove(action.Identity);
            }

            var actorDef = current.Db.FindActorDef(actor.Identity);
            var hiveActor = current.Db.Hive.Actors.FirstOrDefault(hActor => hActor.Identity == actor.Identity);
            // The hive entry's health, when one exists for this actor, takes precedence over the
            // definition's health as the cap.
            var maxHealth = hiveActor?.Health ?? actorDef.Health;

            // This check comes before the state branches, so a Start at full health never starts a
            // timer and a Complete changes nothing.
            if (maxHealth == actor.Health)
            {
                // No consumption needed
                var args = new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, Consume.Interrupt, action.ItemId);
                trigger.Next(args);
            }
            else if (Consume.Start == action.State)
            {
                // FindItemDef takes an Item, so a temporary one that carries only the id is built
                // for the lookup.
                var item = new Item { Id = action.ItemId };
                var itemDef = current.Db.FindItemDef(item);
                if (null == itemDef)
                {
                    return;
                }

                // ConsumeTime is read as seconds; the callback re-enters Reduce through Dispatch
                // with the Complete state.
                var timer = Engine.Timer(TimeSpan.FromSeconds(itemDef.ConsumeTime), () =>
                {
                    current.Dispatch(new ConsumeAction(action.Identity, Consume.Complete, action.ItemId));
                });

                consumeDisposables[action.Identity] = timer;

                trigger.Next(new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, action.State, action.ItemId));
            }
            else if (Consume.Interrupt == action.State)
            {
                trigger.Next(new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, action.State, action.ItemId));
            }
            else if (Consume.Complete == action.State)
            {
                // With no inventory, the empty fallback makes the item lookup fail, and the method
                // returns without notifying.
                var inventory = actor.Inventory ?? new List<Item>();
                var itemForConsume = inventory.FirstOrDefault(i => i.Id == action.ItemId);
                if (null == itemForConsume)
                {
                    return;
                }

                var itemDef = current.Db.FindItemDef(itemForConsume);
                // Only the first listed effect is applied, and its value is truncated to an int
                // health delta.
                var effectId = itemDef.Effects.First();
                var effect = current.World.SettingsDef.FindEffect(effectId);
                var healthFactor = (int)effect.Value;

                // Sum item effect
                actor.Health += healthFactor;

                // Example: health 70, max 100 and an effect of 50 give 120, which is capped to
                // 100.
                if (actor.Health > maxHealth)
                {
                    actor.Health = maxHealth;
                }

                var doll = actor.Doll ?? new List<DollItem>();
                // The stack size is measured before the removals below, so it counts the item
                // being consumed.
                var stackSize = current.Db.CurrentItemStackSize(itemDef, actor.Inventory);
                var isLast = stackSize <= 1;
                if (isLast)
                {
                    doll.RemoveAll(i => i.DollType == ActorDefines.DollConsumable);
                    inventory.RemoveAll(i => i.Id == itemForConsume.Id);
                }
                else
                {
                    doll.RemoveAll(i => i.DollType == ActorDefines.DollConsumable);
                    inventory.RemoveAll(i => i.Id == itemForConsume.Id);

                    // When more of the stack remains, an EquipAction is dispatched for the emptied
                    // consumable slot.
                    current.Dispatch(new EquipAction(action.Identity, ActorDefines.DollConsumable, null, true));
                }

                trigger.Next(new ConsumeTrigger.ConsumeTriggerArgs(action.Identity, Consume.Complete, action.ItemId));
            }
        }
    }
}

/*
 * Moves the listed items out of an actor's inventory into a drop box and notifies the drop trigger
 * with the ids it actually moved. The nearest existing box within a fixed distance receives the
 * items, resources are optionally added to it, and its id is reported. When there is no such box,
 * a new one with a random id is placed beside the actor. When exactly one id is dropped, the item
 * is also unequipped from the doll through EquipNext, which dispatches an EquipAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class DropReducer : Reducer<DropAction>
    {
        public override void Reduce(Engine current, DropAction action)
        {
            var trigger = current.GetTrigger<DropTrigger>();

            var actor = current.World.FindActor(action.Identity);
            if (null == actor)
            {
                return;
            }

            var inventory = actor.Inventory ?? new List<Item>();
            // Ids that are not in the inventory yield null here and are filtered out, so they are
            // never placed in a box or reported.
            Item getItem(string itemId) => inventory.FirstOrDefault(i => i.Id == itemId);
            var droppedItems = action.ItemIds
                .Select(getItem)
                .Where(i => null != i)
                .ToList();

            // Every inventory entry with a listed id is removed, including several entries that
            // share one id.
            inventory.RemoveAll(i => action.ItemIds.Contains(i.Id));

            // Only single-item drops unequip from the doll; drops of several items leave the doll
            // as it is.
            if (1 == action.ItemIds.CountSafe())
            {
                EquipNext(current, actor, action.ItemIds.First());
            }

            var boxes = current.World.Boxes ?? (current.World.Boxes = new List<DropBox>());
            // Picks the first box in list order within 4 units of the actor, which may not be the
            // closest one.
            var box = boxes
                .FirstOrDefault(it =>
                {
                    var p = actor.Orientation.Position;
                    var checkP = it.Orientation.Position;

                    var dist = Position.Distance(p, checkP);
                    return dist <= 4f;
                });

            if (null != box)
            {
                box.Items.AddRange(droppedItems);
                // The actor's resource amounts are added to those already in the box; without
                // DropResources the box amounts are kept as they are.
                box.Resource1 += action.DropResources ? actor.Resource1 : 0;
                box.Resource2 += action.DropResources ? actor.Resource2 : 0;

                var itemIds = droppedItems.Select(i => i.Id).ToList();

                trigger.Next(new DropTrigger.DropTriggerArgs(action.Identity, itemIds, box.Id));
            }
            else
            {
                var boxId = DropBoxDefines.RandomId();
                var pos = actor.Orientation.Position;
                // The new box sits 2 units along x and z from the actor, with y kept, for example
                // (10, 0, 5) becomes (12, 0, 7).
                var boxPosition = new Position(pos.x + 2, pos.y, pos.z + 2);
                var itemIds = droppedItems.Select(i => i.Id).ToList();

                // The box is added to the world's box list, which is created above when missing.
                boxes.Add(new DropBox
                {
                    Id = boxId,
                    Identity = action.Identity,
                    Items = droppedItems,
                    Orientation = new Orientation(boxPosition, Rotation.Zero),
                    Resource1 = action.DropResources ? actor.Resource1 : 0,
                    Resource2 = action.DropResources ? actor.Resource2 : 0,
                });

                trigger.Next(new DropTrigger.DropTriggerArgs(action.Identity, itemIds, boxId));
            }
        }

        private static void EquipNext(Engine engine, Actor actor, string itemId)
        {
            var doll = actor.Doll;
            // Any returns a nullable bool here, so a null doll yields null, and the check below
            // needs both a non-null doll and true.
            var actDoll = doll?.Any(kv => null != kv.Item && kv.Item.Id == itemId);
            if (null != doll && actDoll.HasValue && true == actDoll.Value)
            {
                var dollType = doll.First(kv => null != kv.Item && kv.Item.Id == itemId).DollType;
                // The rebuilt doll keeps only entries that have an item other than the dropped
                // one, so entries with a null item are also removed.
                var dollNext = doll.Where(kv => null != kv.Item && kv.Item.Id != itemId);
                actor.Doll = dollNext.ToList();
                // A null item is dispatched for the slot the dropped item occupied.
                engine.Dispatch(new EquipAction(actor.Identity, dollType, null, true));
            }
        }
    }
}

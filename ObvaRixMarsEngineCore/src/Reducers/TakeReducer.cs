/*
 * Handles an actor picking up an item, either from the world's loose item list or from a drop box,
 * and reports the outcome through the take trigger. Reduce finds the item, calls Add to apply it,
 * and only on success removes it from its source, counts the take and auto-equips weapons,
 * consumables, throwables and traps into free doll slots. Add routes by item kind: armor, ammo,
 * resources and health consumables change actor stats and never enter the inventory, while every
 * other kind is stored in the inventory if there is room. The public helpers answer slot, space
 * and ownership questions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;
using JetBrains.Annotations;
using UniRx;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class TakeReducer : Reducer<TakeAction>
    {
        /// <summary>
        /// Result codes carried in the take trigger arguments; Add returns one of them, and only
        /// ResultApply lets Reduce remove the item from its source.
        /// </summary>
        public const byte ResultApply = 0;
        public const byte ResultError = 1;
        public const byte ResultOverburden = 2;
        public const byte ResultNoWeapon = 3;
        public const byte ResultMaxArmor = 4;
        public const byte ResultMaxHealth = 5;

        /// <summary>
        /// Returns the key of the first weapon doll slot whose item still has ammo in its clip, or
        /// 0 when no slot qualifies.
        /// </summary>
        public static byte NextWeapon(Actor actor)
        {
            var pair = actor.DollWeaponList().FirstOrDefault(e => e.Value != null && e.Value.CurrentClipSize != 0);
            // A default pair means FirstOrDefault found nothing, so 0 stands for no slot.
            return pair.Equals(default(KeyValuePair<byte, Item>)) ? (byte) 0 : pair.Key;
        }

        /// <summary>
        /// Returns the key of the first weapon doll slot holding no item, or 0 when every slot is
        /// filled.
        /// </summary>
        public static byte NextEmptyWeapon(Actor actor)
        {
            var pair = actor.DollWeaponList().FirstOrDefault(e => e.Value == null);
            return pair.Equals(default(KeyValuePair<byte, Item>)) ? (byte) 0 : pair.Key;
        }

        /// <summary>
        /// Taking one more item must keep the inventory within the actor definition's
        /// InventorySize; for example, a current size of 4 and a capacity of 5 gives 5 &lt;= 5, so
        /// there is room. A stackable item passes even when the inventory is full.
        /// </summary>
        public static bool HasSpace(Db db, Actor actor, [CanBeNull] Item ensureItem = null)
        {
            var actorSize = actor.CalculateInventorySize(db) + 1;
            return actorSize <= db.FindActorDef(actor.Identity).InventorySize || ensureItem != null && ensureItem.Stackable(db);
        }

        /// <summary>
        /// Matches by item Id only, so a second pickup of the same Id counts as already owned.
        /// </summary>
        public static bool HasItem(Actor actor, Item item)
        {
            return actor.Inventory != null && actor.Inventory.Any(i => i.Id == item.Id);
        }

        /// <summary>
        /// Looks for any item of kind "weapon" in both the inventory and the doll; null lists are
        /// treated as empty and items without a definition are skipped.
        /// </summary>
        public static bool HasWeapon(Db db, Actor actor)
        {
            var inventory = actor.Inventory ?? new List<Item>();
            var doll = actor.Doll ?? new List<DollItem>();
            var itemDefs = inventory.Select(db.FindItemDef).NotNull().ToList();
            var dollItemDefs = doll.Where(i => i.Item != null).Select(i => db.FindItemDef(i.Item)).NotNull().ToList();
            return itemDefs.Any(i => i.Kind == "weapon") || dollItemDefs.Any(i => i.Kind == "weapon");
        }

        public override void Reduce(Engine current, TakeAction action)
        {
            var trigger = current.GetTrigger<TakeTrigger>();
            // Items lying in the world are searched first; the drop box is only searched when the
            // Id is not found there.
            var worldItems = current.World.Items ?? new List<WorldItem>();
            var worldItem = worldItems.FirstOrDefault(i => i.Id == action.ItemId);
            if (worldItem == null && !string.IsNullOrEmpty(action.DropBoxId))
            {
                var db = current.World.FindBox(action.DropBoxId);
                if (db != null)
                {
                    // Box items are converted to world items so both sources flow through the same
                    // code below.
                    worldItem = db.Items.Where(i => i != null).Select(i => i.AsWorldItem()).FirstOrDefault(i => i.Id == action.ItemId);
                }
            }

            if (worldItem != null)
            {
                var actor = current.World.FindActor(action.Identity);
                var itemDef = current.Db.FindItemDef(worldItem.AsItem());
                // The dynamic definition is only passed to the trigger for Ids that DynamicItems
                // recognises as dynamic.
                var dynamicItemDef = DynamicItems.IsDynamic(action.ItemId) ? worldItem.DynamicDef : null;
                if (actor == null) return;
                // Add changes the actor's stats or inventory; the source collection is left
                // untouched until it succeeds.
                var apply = Add(current.Db, actor, worldItem.AsItem(), current.Tracker);
                if (apply == ResultApply)
                {
                    if (string.IsNullOrEmpty(action.DropBoxId))
                    {
                        // Removes every world item sharing this Id, not only the first match.
                        worldItems.RemoveAll(item => item.Id == worldItem.Id);
                    }
                    else
                    {
                        var db = current.World.FindBox(action.DropBoxId);
                        if (db != null)
                        {
                            db.Items.RemoveAll(i => i != null && i.Id == action.ItemId);
                        }
                    }

                    var dollItems = actor.Doll ?? new List<DollItem>();
                    if (itemDef == null) return;
                    current.Tracker.Increment(action.Identity, Keys.Take, 1);
                    trigger.Next(new TakeTrigger.TakeTriggerArgs(ResultApply, action.Identity, action.ItemId, action.DropBoxId, dynamicItemDef));
                    if (itemDef.Kind == "weapon")
                    {
                        // True when the doll has no entry of the weapon type; its negation is
                        // passed to EquipAction.
                        var activeWeaponEmpty = dollItems.FirstOrDefault(i => i.DollType == ActorDefines.DollWeapon) == null;
                        var emptyWeaponIndex = NextEmptyWeapon(actor);
                        // Auto-equip only happens when a weapon slot is free; otherwise the weapon
                        // just stays in the inventory.
                        if (emptyWeaponIndex != 0)
                        {
                            current.Dispatch(new EquipAction(action.Identity, emptyWeaponIndex, worldItem.Id, false, !activeWeaponEmpty));
                        }
                    }
                    else if (itemDef.Kind == "consumable")
                    {
                        current.Dispatch(new EquipAction(action.Identity, ActorDefines.DollConsumable, worldItem.Id, false, false));
                    }
                    else if (itemDef.Kind == "throwable" && dollItems.FirstOrDefault(i => i.DollType == ActorDefines.DollThrowable) == null)
                    {
                        var activeWeaponEmpty = dollItems.FirstOrDefault(i => i.DollType == ActorDefines.DollWeapon) == null;
                        var equip = new EquipAction(action.Identity, ActorDefines.DollThrowable, worldItem.Id, false, !activeWeaponEmpty);
                        current.Dispatch(equip);
                    }
                    else if (itemDef.Kind == "trap" && dollItems.FirstOrDefault(i => i.DollType == ActorDefines.DollTrap) == null)
                    {
                        var equip = new EquipAction(action.Identity, ActorDefines.DollTrap, worldItem.Id, false, true);
                        current.Dispatch(equip);
                    }
                }
                else
                {
                    // Failed pickups still report the result code so listeners can tell
                    // overburden, no weapon, max armor or max health apart.
                    trigger.Next(new TakeTrigger.TakeTriggerArgs(apply, action.Identity, action.ItemId, action.DropBoxId, dynamicItemDef));
                }
            }
            else
            {
                // An unknown item reports ResultError with identity 0 and empty Ids.
                trigger.Next(new TakeTrigger.TakeTriggerArgs(ResultError, 0, string.Empty, string.Empty, null));
            }
        }

        /// <summary>
        /// Checks kinds in a fixed order; a consumable only takes the health path when its subkind
        /// is "health", otherwise it falls through to the inventory check.
        /// </summary>
        private static byte Add(Db db, Actor actor, Item item, Tracker tracker)
        {
            var itemDef = db.FindItemDef(item);
            if (itemDef == null) return ResultError;
            if ("equipable" == itemDef.Kind)
            {
                return TakeArmor(actor, itemDef);
            }

            if ("ammo" == itemDef.Kind)
            {
                return TakeAmmo(db, actor);
            }

            if ("resources" == itemDef.Kind)
            {
                return TakeResources(actor, itemDef, tracker);
            }

            if ("consumable" == itemDef.Kind && "health" == itemDef.Subkind)
            {
                return TakeHealth(db, actor, itemDef);
            }

            if (HasSpace(db, actor, item))
            {
                // A duplicate Id counts as success without adding a second copy.
                if (HasItem(actor, item)) return ResultApply;
                // When the inventory is null, the actor gets a new list that holds the item.
                var actorInventory = actor.Inventory ?? (actor.Inventory = new List<Item>());
                actorInventory.Add(item);
                return ResultApply;
            }

            return ResultOverburden;
        }

        /// <summary>
        /// Example: Armor 80, MaxArmor 100 and an item worth 30 gives 110, which is clamped to 100
        /// and applied; if Armor is already 100 the pickup returns ResultMaxArmor.
        /// </summary>
        private static byte TakeArmor(Actor actor, ItemDef itemDef)
        {
            var armorPoints = actor.Armor + itemDef.Armor;
            if (armorPoints <= actor.MaxArmor)
            {
                actor.Armor = armorPoints;
                return ResultApply;
            }

            if (actor.Armor != actor.MaxArmor && armorPoints > actor.MaxArmor)
            {
                actor.Armor = actor.MaxArmor;
                return ResultApply;
            }

            if (actor.Armor == actor.MaxArmor) return ResultMaxArmor;
            return ResultError;
        }

        /// <summary>
        /// Refills every weapon whose clip is below MaxClip, looking at the active weapon first,
        /// then the weapon doll slots, then weapons in the inventory.
        /// </summary>
        private static byte TakeAmmo(Db db, Actor actor)
        {
            if (!HasWeapon(db, actor))
            {
                return ResultNoWeapon;
            }

            var appendedDefs = new List<Tuple<Item, ItemDef>>();

            if (actor.ActiveWeapon != null)
            {
                var itemDef = db.FindItemDef(actor.ActiveWeapon);
                if (itemDef != null)
                {
                    if (actor.ActiveWeapon.CurrentClipSize < itemDef.MaxClip)
                    {
                        appendedDefs.Add(new Tuple<Item, ItemDef>(actor.ActiveWeapon, itemDef));
                    }
                }
            }

            var doll = actor.DollWeaponList();
            if (doll != null)
            {
                foreach (var pair in doll)
                {
                    if (pair.Value != null)
                    {
                        var itemDef = db.FindItemDef(pair.Value);
                        if (itemDef != null)
                        {
                            // Weapons are deduplicated by definition Id, so an active weapon that
                            // also sits in a doll slot is refilled once, and a second weapon of
                            // the same definition is skipped.
                            if (!appendedDefs.Any(t => t.Item2.Id == itemDef.Id))
                            {
                                if (pair.Value.CurrentClipSize < itemDef.MaxClip)
                                {
                                    appendedDefs.Add(new Tuple<Item, ItemDef>(pair.Value, itemDef));
                                }
                            }
                        }
                    }
                }
            }

            var inventory = actor.Inventory ?? new List<Item>();
            foreach (var item in inventory)
            {
                var itemDef = db.FindItemDef(item);
                if (itemDef != null && itemDef.Kind == "weapon")
                {
                    if (!appendedDefs.Any(t => t.Item2.Id == itemDef.Id))
                    {
                        if (item.CurrentClipSize < itemDef.MaxClip)
                        {
                            appendedDefs.Add(new Tuple<Item, ItemDef>(item, itemDef));
                        }
                    }
                }
            }

            if (!appendedDefs.IsNullOrEmpty())
            {
                foreach (var ta in appendedDefs)
                {
                    var item = ta.Item1;
                    var itemDef = ta.Item2;
                    var appended = item.CurrentClipSize;
                    // Example: clip 5, BoxAmmoAppend 10 and MaxClip 12 gives Math.Min(15, 12) =
                    // 12.
                    item.CurrentClipSize = Math.Min(appended + itemDef.BoxAmmoAppend, itemDef.MaxClip);
                }

                return ResultApply;
            }

            // Every weapon already full means the box is refused with ResultOverburden.
            return ResultOverburden;
        }

        /// <summary>
        /// Resources have no cap and always apply; both amounts are also added to the tracker under
        /// their keys.
        /// </summary>
        private static byte TakeResources(Actor actor, ItemDef itemDef, Tracker tracker)
        {
            actor.Resource1 += itemDef.Resource1;
            actor.Resource2 += itemDef.Resource2;
            tracker.Increment(actor.Identity, Keys.Resource1, itemDef.Resource1);
            tracker.Increment(actor.Identity, Keys.Resource2, itemDef.Resource2);
            return ResultApply;
        }

        private static byte TakeHealth(Db db, Actor actor, ItemDef itemDef)
        {
            var actorDef = db.FindActorDef(actor.Identity);
            var hiveActor = db.Hive.Actors.FirstOrDefault(hActor => hActor.Identity == actor.Identity);
            // The hive's entry for this actor, when present, sets the health cap in place of the
            // actor definition.
            var maxHealth = hiveActor != null ? hiveActor.Health : actorDef.Health;
            if (actor.Health >= maxHealth) return ResultMaxHealth;
            // Example: cap 100, health 90 and an item worth 25 gives Math.Min(100, 115) = 100.
            actor.Health = Math.Min(maxHealth, actor.Health + itemDef.Health);
            return ResultApply;
        }
    }
}

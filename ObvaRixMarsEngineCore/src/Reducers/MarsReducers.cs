/*
 * Reducers that apply game actions to the engine's world: equipping items, explosions, scripted
 * kills, melee hits, movement and teleporting, and fanning projectile buffers out into single
 * projectile actions. Each reducer reads its actor from current.World, changes actor or world
 * state in place, updates current.Tracker statistics, and then fires the matching trigger through
 * current.GetTrigger. The explode, kill and melee reducers each keep their own list of identities
 * whose kill has already been reported. A kill trigger fires at most once per target for each
 * reducer instance. The equip and projectile-buffer reducers can feed further actions back in
 * through current.Dispatch.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Reducers;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers {
    /// <summary>
    /// Equips or unequips an item on an actor's doll and keeps ActiveWeapon in step. Auto-resolved
    /// requests pick the item themselves; manual requests use the given item id.
    /// </summary>
    public class EquipReducer : Reducer<EquipAction> {
        public override void Reduce(Core.Engine current, EquipAction action) {
            EquipTrigger equipTrigger = current.GetTrigger<EquipTrigger>();
            
            Actor actor = current.World.FindActor(action.Identity);
            // Starts as a failure result. It is only replaced when a branch actually changes the
            // doll, so the trigger always fires, even for an unknown actor or an item that isn't
            // in the inventory.
            EquipTrigger.EquipTriggerArgs triggerArgs = (
                new EquipTrigger.EquipTriggerArgs(false, action.Identity, action.Doll, action.ItemId, 
                    action.Shallow, action.AutoResolve)
            );
            
            // Auto-resolve skips the inventory check on action.ItemId entirely. The chosen item
            // comes back inside the returned args instead.
            if (action.AutoResolve) {
                triggerArgs = AutoResolve(current, action);
            } else if (actor != null &&
                 actor.Inventory != null && 
                 actor.Inventory.Any(i => i.Id == action.ItemId)) {
                
                List<DollItem> doll = (actor.Doll ?? new List<DollItem>());
                Item equipedItem = actor.Inventory.First(i => i.Id == action.ItemId);
                // DollNone means unequip. Every doll entry in the slot that holds this item is
                // removed, and success is reported only if the item was actually on the doll.
                if (action.Doll == ActorDefines.DollNone) {
                    DollItem currentDoll = doll.FirstOrDefault(e => e.Item != null && e.Item.Id == action.ItemId);
                    if (currentDoll != null) {
                        doll.RemoveAll(i => i.DollType == currentDoll.DollType);
                        triggerArgs = (
                            new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, action.ItemId, 
                                action.Shallow, action.AutoResolve)
                        );    
                    }
                        
                    // The active weapon is cleared whenever it matches the item, even when the
                    // doll held no entry for it.
                    if (actor.ActiveWeapon != null && actor.ActiveWeapon.Id == action.ItemId) {
                        actor.ActiveWeapon = null;    
                    }
                } else {
                    // The item's kind is not checked here, so any owned item can be put into any
                    // slot. DollAdd replaces whatever the slot held before.
                    DollAdd(doll, action.Doll, equipedItem);
                    triggerArgs = (
                        new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, action.ItemId, 
                            action.Shallow, action.AutoResolve)
                    );
                }
            }

            // Only a successful, non-shallow equip to slot 1, 5 or 8 changes the active weapon. It
            // uses the item id reported in the trigger args, so an auto-resolved choice is found.
            if (actor != null &&
                actor.Inventory != null &&
                ActiveWeaponEquip(triggerArgs)) {
                // If the reported id is no longer in the inventory, FirstOrDefault yields null and
                // the active weapon becomes null.
                actor.ActiveWeapon = actor.Inventory.FirstOrDefault(i => i.Id == triggerArgs.ItemId);
            }

            equipTrigger.Next(triggerArgs);
        }

        /// <summary>
        /// Chooses what to equip for one doll slot and returns the result args. The weapon slot
        /// cycles to the next eligible weapon by id. The throwable slot cycles throwables and
        /// otherwise hands off to another weapon slot. The consumable and trap slots fill only when
        /// they are empty. Any other slot returns the failure args unchanged.
        /// </summary>
        private static EquipTrigger.EquipTriggerArgs AutoResolve(Core.Engine current, EquipAction action) {
            Actor actor = current.World.FindActor(action.Identity);
            EquipTrigger.EquipTriggerArgs triggerArgs = (
                new EquipTrigger.EquipTriggerArgs(false, action.Identity, action.Doll, action.ItemId, 
                    action.Shallow, action.AutoResolve)
            );
            
            if (actor == null)
                return triggerArgs;

            List<Item> inventory = (actor.Inventory ?? new List<Item>());
            List<DollItem> doll = (actor.Doll ?? new List<DollItem>());
            if (action.Doll == ActorDefines.DollWeapon) { // Weapons
                // Primary weapon
                Db db = current.Db;
                DollItem eq = doll.FirstOrDefault(i => i.DollType == ActorDefines.DollWeapon);
                string currentId = (eq != null && eq.Item != null ? eq.Item.Id : string.Empty);
                // Ordering by id makes the cycling repeatable. The first eligible item in id order
                // after filtering is taken, not necessarily the one after the current id.
                IOrderedEnumerable<Item> items = inventory.OrderBy(i => i.Id);
                // Example: inventory ids "a", "b" and "c", with "a" equipped as the weapon and "b"
                // sitting in another slot. Then "a" fails the currentId test, "b" fails the
                // already-equipped test, and "c" is chosen.
                Item item = items.FirstOrDefault(i => NextWeapon(db, actor, i, currentId));
                if (item != null) {
                    DollAdd(doll, action.Doll, item);
                    triggerArgs = (
                        new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, item.Id, 
                            action.Shallow, action.AutoResolve)
                    );
                } else {
                    // No eligible weapon was found, so the weapon slot is emptied. The result
                    // reports DollNone with success, carrying the previous active weapon id (or
                    // null) so listeners know what was dropped.
                    string equipedItemId = (actor.ActiveWeapon != null ? actor.ActiveWeapon.Id : null);
                    
                    DollAdd(doll, action.Doll, null);
                    actor.ActiveWeapon = null;
                    
                    triggerArgs = (
                        new EquipTrigger.EquipTriggerArgs(true, action.Identity, ActorDefines.DollNone, equipedItemId, 
                            action.Shallow, action.AutoResolve)
                    );
                }
            } else if (action.Doll == ActorDefines.DollThrowable) { // Throwable
                DollItem eq = doll.FirstOrDefault(i => i.DollType == ActorDefines.DollThrowable);
                string currentId = (eq != null && eq.Item != null ? eq.Item.Id : string.Empty);
                IOrderedEnumerable<Item> items = inventory.OrderBy(i => i.Id);
                Item item = items.FirstOrDefault(i => NextThrowable(current.Db, i, currentId));
                
                // If no other throwable exists, the currently equipped one is re-added, which
                // still counts as a successful equip.
                Item nextItem = item ?? (eq != null && eq.Item != null ? eq.Item : null);
                if (nextItem != null) {
                    DollAdd(doll, action.Doll, nextItem);
                    triggerArgs = (
                        new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, nextItem.Id, 
                            action.Shallow, action.AutoResolve)
                    );
                } else {
                    // With no throwable at all, TakeReducer picks another doll slot. A follow-up
                    // equip for that slot's item is dispatched as a plain, non-shallow request. In
                    // that case this call's own args stay a failure.
                    byte nextDollTypeOpt = TakeReducer.NextWeapon(actor);
                    if (nextDollTypeOpt != ActorDefines.DollNone) {
                        DollItem nextEquipped = doll.FirstOrDefault(i => i.DollType == nextDollTypeOpt);
                        string nextItemIdOpt = (nextEquipped != null && nextEquipped.Item != null ? nextEquipped.Item.Id : null);

                        if (nextItemIdOpt != null) {
                            current.Dispatch(
                                new EquipAction(
                                    action.Identity, nextDollTypeOpt, nextItemIdOpt, 
                                    false, false
                                )
                            );
                        }
                    } else {
                        // Falls back to the requested item id when no weapon is active. This gives
                        // the DollNone result an id to report.
                        string equipedItemId = (actor.ActiveWeapon != null ? actor.ActiveWeapon.Id : action.ItemId);
                        actor.ActiveWeapon = null;
                        triggerArgs = (
                            new EquipTrigger.EquipTriggerArgs(true, action.Identity, ActorDefines.DollNone, equipedItemId, 
                                action.Shallow, action.AutoResolve)
                        );
                    }
                }
            } else if (action.Doll == ActorDefines.DollConsumable || action.Doll == ActorDefines.DollTrap) {
                // Only the first inventory item whose definition kind is "consumable" or "trap"
                // (matching the slot) is considered. A slot that is already occupied is left as it
                // is and the failure args are returned.
                DollItem equipped = doll.FirstOrDefault(i => i.DollType == action.Doll);
                Item found = inventory
                    .FirstOrDefault(item => {
                        ItemDef itemDef = current.Db.FindItemDef(item);
                        string targetKind = (action.Doll == ActorDefines.DollConsumable ? "consumable" : "trap");
                        return (itemDef != null && itemDef.Kind == targetKind);
                    });
                
                if (equipped == null && found != null) {
                    DollAdd(doll, action.Doll, found);
                    triggerArgs = (
                        new EquipTrigger.EquipTriggerArgs(true, action.Identity, action.Doll, found.Id, 
                            action.Shallow, action.AutoResolve)
                    );
                }
            }

            return triggerArgs;
        }

        /// <summary>
        /// Replaces the doll entries for one slot type. Passing a null item just empties the slot,
        /// which AutoResolve uses to unequip.
        /// </summary>
        static void DollAdd(List<DollItem> doll, byte dollType, [CanBeNull] Item item) {
            if (doll.Any(i => i.DollType == dollType)) {
                doll.RemoveAll(i => i.DollType == dollType);
            }
            
            if (item != null) {
                doll.Add(new DollItem {
                    DollType = dollType,
                    Item = item
                });
            }
        }
        
        static bool NextThrowable(Db db, Item item, string currentId) {
            ItemDef itemDef = db.FindItemDef(item);
            return (itemDef != null && itemDef.Kind == "throwable" && item.Id != currentId);
        }
        
        /// <summary>
        /// A candidate must be a "weapon" definition, differ from the current weapon, be in no doll
        /// slot, and have CurrentClipSize other than zero. Any nonzero clip size passes the clip
        /// test.
        /// </summary>
        static bool NextWeapon(Db db, Actor actor, Item item, string currentId) {
            List<DollItem> doll = (actor.Doll ?? new List<DollItem>());
            ItemDef itemDef = db.FindItemDef(item);
            bool alreadyHasItem = doll.Any(e => e.Item != null && e.Item.Id == item.Id);

            bool newWeapon = (itemDef != null && 
                              "weapon" == itemDef.Kind && 
                              item.Id != currentId && 
                              item.CurrentClipSize != 0);
            
            return (!alreadyHasItem && newWeapon);
        }

        /// <summary>
        /// Both weapon slots and the throwable slot count as weapon slots here. The equip must have
        /// succeeded and must not be shallow.
        /// </summary>
        static bool ActiveWeaponEquip(EquipTrigger.EquipTriggerArgs args) {
            bool done = (args.Success && !args.Shallow);
            bool weaponEquip = (
                (ActorDefines.DollWeapon == args.Doll || ActorDefines.DollWeapon2 == args.Doll) ||
                (ActorDefines.DollThrowable == args.Doll)
            );

            return (weaponEquip && done);
        }
    }

    /// <summary>
    /// Resolves an explosion from a thrown item or a planted trap. It fires ExplodeTrigger, removes
    /// the spent explosive, then damages the non-allied targets and reports kills.
    /// </summary>
    public class ExplodeReducer : Reducer<ExplodeAction> {
        
        /// <summary>
        /// Identities whose kill this reducer has already counted. This list prevents a second Kill
        /// stat and KillTrigger when a dead target is hit again.
        /// </summary>
        readonly List<byte> killLockIdentities = new List<byte>();

        public override void Reduce(Core.Engine current, ExplodeAction action) {
            List<TrapHook> traps = current.World.Traps ?? new List<TrapHook>();
            // EmitId is first matched against planted traps. If it names a trap, the definition
            // comes from the trap's ItemId; otherwise EmitId itself is looked up as an item
            // definition id.
            TrapHook trap = traps.FirstOrDefault(t => t.Id == action.EmitId);

            Actor actor = current.World.FindActor(action.Identity);
            ItemDef itemDef = null != trap ? 
                current.Db.FindItemDef(trap.ItemId) : 
                current.Db.FindItemDef(action.EmitId);

            // Nothing happens when the emitting actor is unknown, so explosions from actors that
            // have left are ignored.
            if (itemDef == null || actor == null)
                return;

            ReduceImpl(current, action, itemDef);
        }

        private void ReduceImpl(Core.Engine current, ExplodeAction action, ItemDef itemDef) {
            // Only the definition's first effect sets the damage. The cast truncates, for example
            // 37.9 becomes 37.
            EffectDef effectDef = current.World.SettingsDef.FindEffect(itemDef.Effects.First());
            int damageValue = (int)effectDef.Value;
            
            bool onCounter = ("trap" == itemDef.Kind);

            Hive hive = current.Db.Hive;
            // Allies according to the database hive are dropped before the trigger and before any
            // damage. Listeners therefore see only the targets that will be hit.
            List<byte> targets = action.Targets.Where(t => !hive.IsAlly(t)).ToList();
            
            ExplodeTrigger.ExplodeTriggerArgs explodeTriggerArgs = (new ExplodeTrigger.ExplodeTriggerArgs(
                action.Identity,
                action.EmitId,
                action.Position,
                targets,
                damageValue, 
                onCounter
            ));
            
            ExplodeTrigger explodeTrigger = current.GetTrigger<ExplodeTrigger>();
            // The trigger fires before the explosive is removed and before damage is applied.
            explodeTrigger.Next(explodeTriggerArgs);

            Item explosor = null;
            if ("throwable" == itemDef.Kind) {
                // Removing the thrown explosive from actor inventory.
                Actor actor = current.World.FindActor(action.Identity);
                List<Item> throwableBuffer = actor.ThrowableBuffer ?? new List<Item>();
                // The item is captured before removal so the kill trigger can still report what
                // killed the target.
                explosor = throwableBuffer.FirstOrDefault(i => i.Id == action.EmitId);
                throwableBuffer.RemoveAll(i => i.Id == action.EmitId);
            }else if ("trap" == itemDef.Kind) {
                // Removing the planted bomb from the trap list.
                List<TrapHook> traps = current.World.Traps ?? new List<TrapHook>();
                // First expects the trap to still be listed. The explosor built from it carries
                // only the trap's item id.
                TrapHook trap = traps.First(t => t.Id == action.EmitId);
                explosor = new Item() {
                    Id = trap.ItemId
                };
                
                traps.RemoveAll(t => t.Id == action.EmitId);
            }
            
            // Damage logic.
            foreach (byte targetIdentity in targets) {
                Actor target = current.World.FindActor(targetIdentity);
                // Targets that are missing or already dead are skipped and count no hit. Each live
                // target takes the full, undiminished effect value.
                if (target != null && !target.Dead()) {
                    int damage = (int)effectDef.Value;
                    target.Damage(damage);
                    
                    current.Tracker.Increment(action.Identity, Keys.Hit, 1);
                    current.Tracker.IncrementIncome(targetIdentity, action.Identity, damage);
                    
                    // The kill is counted only on the hit that leaves the target dead, and only
                    // once per identity for this reducer's lifetime.
                    if (target.Dead() && !killLockIdentities.Contains(targetIdentity)) {
                        killLockIdentities.Add(targetIdentity);
                        current.Tracker.Increment(action.Identity, Keys.Kill, 1);
                        KillTrigger killTrigger = current.GetTrigger<KillTrigger>();
                        killTrigger.Next(new KillTrigger.KillTriggerArgs(action.Identity, targetIdentity, explosor));
                    }               
                }
            }
        }
    }

    /// <summary>
    /// Kills an actor outright, for example for scripted or environmental deaths, and reports the
    /// given killer.
    /// </summary>
    public class KillReducer : Reducer<KillAction> {
        
        readonly List<byte> killLockIdentities = new List<byte>();

        public override void Reduce(Core.Engine current, KillAction action) {
            Actor actor = current.World.FindActor(action.Identity);
            if (actor == null || actor.Dead())
                return;

            // Deals more than health and armor combined, for example 80 health and 20 armor gives
            // 101, so the actor cannot survive the hit.
            actor.Damage(actor.Health + actor.Armor + 1);

            // Unlike the explode and melee reducers, this adds no Kill statistic, and the trigger
            // carries no item.
            if (true != killLockIdentities.Contains(action.Identity)) {
                byte identity = action.Identity;
                KillTrigger killTrigger = current.GetTrigger<KillTrigger>();
                killLockIdentities.Add(action.Identity);
                killTrigger.Next(new KillTrigger.KillTriggerArgs(action.Killer, identity, null));
            }
        }
    }

    /// <summary>
    /// Applies a melee hit from one actor to another within reach. It records hit and income
    /// statistics and reports the hit through ProjectileTrigger. A kill is reported once per
    /// target.
    /// </summary>
    public class MeleeReducer : Reducer<MeleeAction> {
        
        /// <summary>
        /// Reach is strict: a distance of exactly 2.4 counts as too far.
        /// </summary>
        const float MaxDistance = 2.4f;

        readonly List<byte> killLockIdentities = new List<byte>();

        public override void Reduce(Core.Engine current, MeleeAction action) {
            Actor actor = current.World.FindActor(action.Identity);
            Actor target = current.World.FindActor(action.TargetIdentity);

            if (actor != null && actor.Dead()) {
                // Can't damage a player whom is dead.
                return;
            }
            
            if (target == null || target.Dead() || actor == null) {
                // Can't damage an inexistent actor.
                return;
            }

            Position actorPosition = actor.Orientation.Position;
            Position targetPosition = target.Orientation.Position;
            if (Position.Distance(actorPosition, targetPosition) >= MaxDistance) {
                // Can't hit someone far away.
                return;
            }
            
            Item item = current.World.SettingsDef.DefaultMlee;
            // Damage always comes from the item definition with this fixed id, whatever
            // DefaultMlee holds. First throws if the settings lack that definition.
            ItemDef itemDef = current.Db.SettingsDef.Items.First(def => def.Id == "1100");
            EffectDef effectDef = current.World.SettingsDef.FindEffect(itemDef.Effects.First());

            // Math.Round uses banker's rounding here. For example, an effect value of 10 with a
            // multiplier of 1.25 gives 12.5, which rounds to 12.
            int damage = (int)System.Math.Round(effectDef.Value * itemDef.DamageMultiplier);
            
            target.Damage(damage);
            current.Tracker.Increment(action.Identity, Keys.Hit, 1);
            current.Tracker.IncrementIncome(action.TargetIdentity, action.Identity, damage);
            
            // Melee hits go through the projectile trigger so listeners handle them like shots.
            // The false flag marks them apart from projectile hits.
            ProjectileTrigger projectileTrigger = current.GetTrigger<ProjectileTrigger>();
            projectileTrigger.Next(new ProjectileTrigger.ProjectileTriggerArgs(
                action.Identity,
                action.TargetIdentity,
                damage,
                false
            ));
            
            if (target.Dead() && !killLockIdentities.Contains(action.TargetIdentity)) {
                byte identity = action.Identity;
                byte targetIdentity = action.TargetIdentity;
                KillTrigger killTrigger = current.GetTrigger<KillTrigger>();
                killLockIdentities.Add(targetIdentity);
                
                current.Tracker.Increment(action.Identity, Keys.Kill, 1);
                // The kill is attributed to the world's default melee item.
                killTrigger.Next(new KillTrigger.KillTriggerArgs(identity, targetIdentity, item));
            }
        }
    }

    /// <summary>
    /// Applies movement updates and accumulates each actor's travelled distance in whole units.
    /// </summary>
    public class OrientationReducer : Reducer<OrientationAction> {
        
        /// <summary>
        /// Per-actor baseline position for distance tracking. It only moves forward once at least
        /// one unit has been covered.
        /// </summary>
        readonly Dictionary<byte, Position> lastTrackPositions = new Dictionary<byte, Position>();
        
        public override void Reduce(Core.Engine current, OrientationAction action) {
            // Updates that arrive before the match starts are dropped completely, including the
            // orientation change itself.
            if (current.World.StartsAfter(current.CurrentMillis()) > 0)
                return;

            Actor actor = current.World.FindActor(action.Identity);
            if (actor == null)
                return;

            // Distance tracking
            Position actorPosition = actor.Orientation.Position;
            // On first sight, the baseline is seeded from the actor's current position rather than
            // from the incoming one.
            if (lastTrackPositions.GetSafe(action.Identity) == null) {
                lastTrackPositions[action.Identity] = actorPosition;
            }
            
            Position lastPosition = lastTrackPositions.GetSafe(action.Identity);
            Position newPosition = action.Orientation.Position;
            float distance = Position.Distance(lastPosition, newPosition);
            // Small steps add up against the fixed baseline. Example: three 0.4-unit steps in a
            // line give 1.2 at the third step, so 1 is added and the baseline resets. The 0.2
            // fraction is lost.
            if (distance >= 1) {
                current.Tracker.Increment(action.Identity, Keys.Distance, (int)distance);
                lastTrackPositions[action.Identity] = newPosition;
            }
            
            actor.Orientation = action.Orientation;
        }
    }

    public class PositionReducer : Reducer<PositionAction> {
        
        /// <summary>
        /// Places an actor at a position with zero rotation, replacing its whole orientation, and
        /// then fires PositionTrigger. Unknown actors are ignored.
        /// </summary>
        public override void Reduce(Core.Engine current, PositionAction action) {
            Actor actor = current.World.FindActor(action.Identity);
            if (actor != null) {
                actor.Orientation = new Orientation(action.Position, Rotation.Zero);
                
                PositionTrigger trigger = current.GetTrigger<PositionTrigger>();
                trigger.Next(action.Identity);
            }
        }
    }
    
    /// <summary>
    /// Splits a projectile buffer into one ProjectileAction per projectile, fired by the buffer's
    /// owner.
    /// </summary>
    public class ProjectileBufferReducer : Reducer<ProjectileBufferAction> {
        
        public override void Reduce(Core.Engine current, ProjectileBufferAction action) {
            byte identity = action.Identity;
            ProjectilesBuffer buffer = action.Buffer;
            
            // With angles, only the first projectile is dispatched with a true last argument and
            // the rest get false. Non-actor projectiles get target identity 0.
            if (buffer.HasAngles()) {
                bool first = false;
                foreach (Projectile projectile in buffer.Projectiles) {
                    byte targetIdentity = projectile.Type == Projectile.Actor ?
                        projectile.ActorIdentity : (byte) 0;
                    
                    current.Dispatch(new ProjectileAction(identity, targetIdentity, projectile, !first));
                    if (false == first) {
                        first = true;
                    }
                }
                
            } else {
                // Without angles, every projectile is dispatched with a true last argument and its
                // ActorIdentity, whatever its type.
                if (false == buffer.IsEmpty()) {
                    foreach (Projectile projectile in buffer.Projectiles) {
                        current.Dispatch(new ProjectileAction(
                            identity, projectile.ActorIdentity, projectile, true
                        ));
                    }   
                }
            }
        }
    }
}

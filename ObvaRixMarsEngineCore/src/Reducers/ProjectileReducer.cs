/*
 * Applies one projectile action to the engine state, choosing a path by projectile type. An actor
 * projectile spends a round, computes damage from the emitter's active weapon, damages the target,
 * updates tracker stats and fires projectile and possibly kill triggers. Any other type only
 * spends a round and fires a zero-damage projectile trigger. Both paths raise the noclip trigger
 * instead when the clip is already empty. Kill credit is guarded by a list held on the instance,
 * so the lock only holds while one reducer instance handles every call.
 */
using System;
using System.Linq;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using System.Collections.Generic;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class ProjectileReducer : Reducer<ProjectileAction>
    {
        /// <summary>
        /// Target identities that have already produced a kill. Entries are never removed in this
        /// class, so each target identity yields at most one kill count and one kill trigger per
        /// instance.
        /// </summary>
        private readonly List<byte> killLockIdentities = new List<byte>();

        public override void Reduce(Engine current, ProjectileAction action)
        {
            if (Projectile.Actor == action.Projectile.Type)
            {
                ReduceActor(current, action);
            }
            else
            {
                ReduceTrail(current, action);
            }
        }

        private void ReduceActor(Engine current, ProjectileAction action)
        {
            var emitter = current.World.FindActor(action.Emitter);
            var target = current.World.FindActor(action.Target);
            // A missing emitter, or a missing or already dead target, ends the action before any
            // round is spent or any trigger fires.
            if (null == target || target.Dead() || null == emitter)
            {
                return;
            }

            var weapon = emitter.ActiveWeapon;
            if (null == weapon || emitter.Dead())
            {
                return;
            }
            var weaponDef = current.Db.FindItemDef(weapon);
            // Only the first effect of the weapon definition sets base damage, and First throws if
            // Effects is empty.
            var weaponEffect = current.World.SettingsDef.FindEffect(weaponDef.Effects.First());
            // An empty clip raises the noclip trigger and deals no damage; the shot that empties
            // the clip still hits.
            if (0 >= weapon.CurrentClipSize)
            {
                var noclipTrigger = current.GetTrigger<NoclipTrigger>();
                noclipTrigger.Next(new NoclipTrigger.NoclipTriggerArgs(action.Emitter, weapon.Id));
                return;
            }
            // Clip never goes below zero; when ReduceClips is false the count is left unchanged.
            weapon.CurrentClipSize = action.ReduceClips ? Math.Max(weapon.CurrentClipSize - 1, 0) : weapon.CurrentClipSize;
            // Example: effect value 20, multiplier 1.5, critical factor 0.5 and reduction 0.2 give
            // Math.Round(30)=30, then 30+15=45 for the critical, then 45*0.8=36. The int casts
            // truncate, and Math.Round sends midpoints to the even integer.
            var damage = (int)Math.Round(weaponEffect.Value * weaponDef.DamageMultiplier);
            if (action.Projectile.Critical)
            {
                damage += (int)(damage * weaponDef.CriticalHitFactorRate);
            }
            damage = (int)(damage * (1 - action.Projectile.ReductionRate));
            target.Damage(damage);
            current.Tracker.Increment(action.Emitter, Keys.Damage, damage);
            current.Tracker.IncrementIncome(action.Target, action.Emitter, damage);
            var trigger = current.GetTrigger<ProjectileTrigger>();
            trigger.Next(new ProjectileTrigger.ProjectileTriggerArgs(action.Emitter, action.Target, damage, action.Projectile.Critical));
            
            // The projectile trigger has already fired at this point, so a lethal hit emits it
            // ahead of the kill trigger.
            if (!target.Dead() || killLockIdentities.Contains(action.Target))
            {
                return;
            }
            var identity = action.Emitter;
            var targetIdentity = action.Target;
            var killTrigger = current.GetTrigger<KillTrigger>();
            killLockIdentities.Add(action.Target);
            current.Tracker.Increment(action.Emitter, Keys.Kill);
            killTrigger.Next(new KillTrigger.KillTriggerArgs(identity, targetIdentity, weapon));
        }

        /// <summary>
        /// Unlike the actor path, the target is never looked up and a dead emitter is not rejected.
        /// </summary>
        private static void ReduceTrail(Engine current, ProjectileAction action)
        {
            var emitter = current.World.FindActor(action.Emitter);
            if (null == emitter)
            {
                return;
            }
            var weapon = emitter.ActiveWeapon;
            if (null == weapon)
            {
                return;
            }
            if (0 >= weapon.CurrentClipSize)
            {
                var noclipTrigger = current.GetTrigger<NoclipTrigger>();
                noclipTrigger.Next(new NoclipTrigger.NoclipTriggerArgs(action.Emitter, weapon.Id));
                return;
            }
            weapon.CurrentClipSize = action.ReduceClips ? Math.Max(weapon.CurrentClipSize - 1, 0) : weapon.CurrentClipSize;
            var trigger = current.GetTrigger<ProjectileTrigger>();
            trigger.Next(new ProjectileTrigger.ProjectileTriggerArgs(action.Emitter, action.Target, 0, false));
        }
    }
}

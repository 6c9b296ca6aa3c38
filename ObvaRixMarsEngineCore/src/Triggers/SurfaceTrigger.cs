/*
 * Detects actors standing near traps. For each trap it remembers when each eligible actor entered
 * the item def's TriggerRadius and forgets actors that leave. It then dispatches one ExplodeAction
 * per trap and step, listing the actors who have stayed in range for the def's DetonationDelay.
 * Entries for traps no longer in the world are dropped first, and the trap's emitter, the
 * emitter's ally and dead actors are never targets.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using System;
using System.Linq;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class SurfaceTrigger : Trigger<string>
    {
        public override void Step(Engine engine)
        {
            if (engine.World.Traps != null && engine.World.Actors != null)
            {
                List<Actor> actors = engine.World.Actors.ToList();
                List<TrapHook> traps = engine.World.Traps.ToList();
                // The keys are copied to a list so entries can be removed while iterating.
                inRangeTargets
                    .Keys
                    .ToList()
                    .ForEach(trapId =>
                    {
                        if (traps.All(t => t.Id != trapId))
                        {
                            inRangeTargets.Remove(trapId);
                        }
                    });
                traps.ForEach(trap =>
                {
                    if (!inRangeTargets.ContainsKey(trap.Id))
                    {
                        inRangeTargets[trap.Id] = new List<Target>();
                    }
                    List<Target> currentTargets = inRangeTargets[trap.Id];

                    var itemDef = engine.Db.FindItemDef(trap.ItemId);
                    // A trap whose item def is not found keeps an empty entry and never tracks
                    // anyone.
                    if (itemDef != null)
                    {
                        List<byte> targets = new List<byte>();
                        HiveActor ally = engine.Db.Hive.FindAlly(trap.Emitter);
                        byte allyIdentity = ally != null ? ally.Identity : (byte)0;
                        List<Actor> guests = actors.Where(a => a.Identity != trap.Emitter && a.Identity != allyIdentity && !a.Dead()).ToList();
                        guests.ForEach(actor =>
                        {
                            var trapPosition = trap.Position;
                            var actorPosition = actor.Orientation.Position;
                            bool distance = Position.Distance(trapPosition, actorPosition) <= itemDef.TriggerRadius;

                            // An actor entering range is only timestamped on this step, so it can
                            // trigger a detonation at the earliest on a later step.
                            if (distance && currentTargets.All(t => t.Identity != actor.Identity))
                            {
                                currentTargets.Add(new Target(actor.Identity, engine.CurrentMillis()));
                            }
                            else if (!distance && currentTargets.Any(t => t.Identity == actor.Identity))
                            {
                                currentTargets.RemoveAll(t => t.Identity == actor.Identity);
                            }
                            else if (distance && currentTargets.Any(t => t.Identity == actor.Identity))
                            {
                                var milliseconds = TimeSpan.FromSeconds(itemDef.DetonationDelay).TotalMilliseconds;
                                var at = currentTargets.First(t => t.Identity == actor.Identity).At;
                                // For example, a DetonationDelay of 1.5 with entry at 10000 ms
                                // qualifies the actor from 11500 ms on.
                                bool progress = engine.CurrentMillis() >= at + milliseconds;
                                if (progress)
                                {
                                    targets.Add(actor.Identity);
                                }
                            }
                        });

                        // All actors that are ready on this step go into one action for the trap.
                        if (targets.Count > 0)
                        {
                            engine.Dispatch(new ExplodeAction(trap.Emitter, trap.Id, trap.Position, targets.ToArray()));
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Maps each trap id to the actors currently in range, with the time each was first seen
        /// there.
        /// </summary>
        private readonly Dictionary<string, List<Target>> inRangeTargets = new Dictionary<string, List<Target>>();
    }

    /// <summary>
    /// One tracked actor: its identity and the engine time in milliseconds at which it entered the
    /// trap's radius.
    /// </summary>
    struct Target
    {
        public Target(byte identity, long at) : this()
        {
            Identity = identity;
            At = at;
        }

        public byte Identity { get; private set; }
        public long At { get; private set; }
    }
}

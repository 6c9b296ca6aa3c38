/*
 * Runs a timed disarm for an actor, keyed by its identity byte. A Start stores a fixed-delay timer
 * that later dispatches a Complete with the same id. Interrupt and Complete only forward their
 * state to the disarm trigger. Each action first disposes that actor's pending timer, so an
 * Interrupt cancels the completion and a repeated Start restarts the delay.
 */
using System;
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using Disarm = ObvaRix.Mars.Engine.Models.Packets.Items.Disarm;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class DisarmReducer : Reducer<DisarmAction>
    {
        /// <summary>
        /// Fixed wait between a Start and the Complete it dispatches: one second.
        /// </summary>
        private static readonly TimeSpan DisarmDelay = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// Holds at most one pending completion timer per actor identity.
        /// </summary>
        private readonly Dictionary<byte, IDisposable> disarmDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, DisarmAction action)
        {
            var trigger = current.GetTrigger<DisarmTrigger>();

            var actor = current.World.FindActor(action.Identity);
            if (null == actor)
            {
                return;
            }

            if (disarmDisposables.ContainsKey(action.Identity))
            {
                disarmDisposables[action.Identity].Dispose();
                disarmDisposables.Remove(action.Identity);
            }

            if (Disarm.Start == action.State)
            {
                // The callback dispatches a new DisarmAction, which comes back through Reduce and
                // reaches the Complete branch.
                disarmDisposables[action.Identity] = Engine.Timer(DisarmDelay, () =>
                {
                    current.Dispatch(new DisarmAction(action.Identity, Disarm.Complete, action.Id));
                });

                trigger.Next(new DisarmTrigger.DisarmTriggerArgs(action.Identity, action.State, action.Id));
            }
            else if (Disarm.Interrupt == action.State)
            {
                trigger.Next(new DisarmTrigger.DisarmTriggerArgs(action.Identity, action.State, action.Id));
            }
            else if (Disarm.Complete == action.State)
            {
                trigger.Next(new DisarmTrigger.DisarmTriggerArgs(action.Identity, action.State, action.Id));
            }
        }
    }
}

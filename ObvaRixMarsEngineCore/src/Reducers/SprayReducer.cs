/*
 * Drives a spray's lifecycle for each actor identity. A Start schedules a Complete action for
 * dispatch one second later. Every action for a found actor first cancels that actor's pending
 * timer, so a second Start restarts the delay and an Interrupt stops it. A Complete adds a drawn
 * spray to the world.
 */
using System;
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using Spray = ObvaRix.Mars.Engine.Models.Packets.Items.Spray;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class SprayReducer : Reducer<SprayAction>
    {
        private static readonly TimeSpan Delay = TimeSpan.FromMilliseconds(1000);
        private readonly Dictionary<byte, IDisposable> sprayDisposables = new Dictionary<byte, IDisposable>();

        public override void Reduce(Engine current, SprayAction action)
        {
            var sprayTrigger = current.GetTrigger<SprayTrigger>();
            // When the actor is not found, nothing happens, and any pending timer for that
            // identity is not cancelled.
            var identity = current.World.FindActor(action.Identity);
            if (null == identity)
            {
                return;
            }

            if (sprayDisposables.ContainsKey(action.Identity))
            {
                sprayDisposables[action.Identity].Dispose();
                sprayDisposables.Remove(action.Identity);
            }
            if (Spray.Start == action.State)
            {
                // The callback re-enters Reduce through Dispatch. That later call disposes and
                // removes this same entry before it records the spray.
                var disposable = Engine.Timer(Delay, () =>
                {
                    current.Dispatch(new SprayAction(action.Identity, Spray.Complete, action.Position));
                });
                sprayDisposables[action.Identity] = disposable;
                sprayTrigger.Next(new SprayTrigger.SprayTriggerArgs(action.Identity, action.State, action.Position));
                return;
            }
            if (Spray.Interrupt == action.State)
            {
                sprayTrigger.Next(new SprayTrigger.SprayTriggerArgs(action.Identity, action.State, action.Position));
                return;
            }
            // States other than Start, Interrupt and Complete only cancel the pending timer and
            // fire no trigger.
            if (Spray.Complete != action.State)
            {
                return;
            }

            if (null == current.World.Sprays)
            {
                current.World.Sprays = new List<SprayDraw>();
            }
            // A Complete that arrives without a prior Start still records a spray. The list is
            // created on first use.
            current.World.Sprays.Add(new SprayDraw($"{Randoms.RandomStringSimple(8)}", action.Identity, action.Position));
            sprayTrigger.Next(new SprayTrigger.SprayTriggerArgs(action.Identity, action.State, action.Position));
        }
    }
}

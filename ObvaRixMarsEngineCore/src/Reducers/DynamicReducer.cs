/*
 * Spawns items around a position for an actor, scaled by the income the tracker reports between
 * the actor and its killer. Every dynamic rule in the settings generates items within a fixed
 * radius of the action's position. The items are added to the world only when the world's item
 * list exists, but the trigger always receives them.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class DynamicReducer : Reducer<DynamicAction>
    {
        /// <summary>
        /// Spawn radius handed to every rule's Generate call.
        /// </summary>
        private const float Radius = 3.6f;

        public override void Reduce(Engine current, DynamicAction action)
        {
            var trigger = current.GetTrigger<DynamicTrigger>();

            var actor = current.World.FindActor(action.Identity);
            if (null == actor)
            {
                return;
            }

            // The killer id is looked up so that GetIncome can relate the actor to whoever killed
            // it.
            var killerId = current.Kills.KillerOf(actor.Identity);
            var income = current.Tracker.GetIncome(actor.Identity, killerId);

            var rules = current.Db.SettingsDef.DynamicRules;
            var origin = action.Position;

            var items = rules.Rules.SelectMany(r => r.Generate(origin, Radius, income, current.Log)).ToList();

            // When the world has no item list, the generated items are only reported and are never
            // stored.
            if (null != current.World.Items)
            {
                current.World.Items.AddRange(items);
            }

            trigger.Next(new DynamicTrigger.DynamicTriggerArgs(action.Identity, items));
        }
    }
}

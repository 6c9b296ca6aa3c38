/*
 * Decides when the match ends and publishes the winning identities. The match ends when time runs
 * out, when one or no actor is alive, or when the last two alive actors share a team in a co-op
 * hive.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class EndTrigger : Trigger<byte>
    {
        private long endsAt;

        public override void Step(Engine engine)
        {
            // Zero marks the end time as not yet computed. The first step only computes it, so the
            // end checks start on the next pass.
            if (endsAt == 0)
            {
                var startsAt = engine.World.StartsAt();
                // The stage with the largest EndsAfter sets the end, and Last throws if Stages is
                // empty. Example: startsAt 1,000,000 and EndsAfter values 60 and 300 give endsAt
                // 1,000,000 + 300 × 1000 = 1,300,000.
                var config = engine.World.Hive.Stages.OrderBy(s => s.EndsAfter).Last();
                endsAt = startsAt + config.EndsAfter * 1000;
                return;
            }
            
            var actors = engine.World.Actors.ToList();
            if (engine.CurrentMillis() >= endsAt)
            {
                Subject.OnNext(0);
                // Off makes the engine skip this trigger from then on, so each end is reported
                // once.
                Off = true;
            } 
            else if (actors.Count(actor => !actor.Dead()) <= 1)
            {
                // Publishes the one survivor, or 0 when every actor is dead.
                var identity = actors.FirstOrDefault(actor => !actor.Dead())?.Identity ?? 0;
                Subject.OnNext(identity);
                Off = true;
            }
            else if (actors.Count(actor => !actor.Dead()) == 2)
            {
                var hive = engine.Db.Hive;
                // Two survivors end the match only in a co-op hive, and only when both are matched
                // in the hive and share a team; then both identities are published.
                if (!hive.IsCoop())
                {
                    return;
                }

                var aliveActors = actors.Where(actor => !actor.Dead()).ToList();
                var hiveActors = hive.Actors.Where(actor => aliveActors.Any(a => a.Identity == actor.Identity)).ToList();
                if (hiveActors.CountSafe() == 2 && hiveActors[0].Team == hiveActors[1].Team)
                {
                    Subject.OnNext(hiveActors[0].Identity);
                    Subject.OnNext(hiveActors[1].Identity);
                    Off = true;
                }
            }
        }
    }
}

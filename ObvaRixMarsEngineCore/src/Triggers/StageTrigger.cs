/*
 * Tracks the hive's stages over world time. It publishes a start event whenever a different stage
 * becomes current, and a shrink event once per stage when its ShrinksAfter time passes. On each
 * later step it lays out the current stage's zone and interpolates it toward the next stage's
 * zone. Every DamageDelay seconds it damages living actors outside the zone, then reports the zone
 * through SqueezeTrigger and deaths through KillTrigger.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class StageTrigger : Trigger<StageTrigger.StageTriggerArgs>
    {
        public override void Step(Engine engine)
        {
            // The first step only caches the stages sorted by StartsAfter, so no event or squeeze
            // happens until the next step.
            if (stages == null)
            {
                stages = engine.World.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
            }
            else
            {
                // World time is shifted and converted from milliseconds to whole seconds, the unit
                // of StartsAfter, EndsAfter and ShrinksAfter.
                long time = engine.World.TimeShift(engine.CurrentMillis()) / 1000;
                // When stage windows overlap, the sort makes the earliest-starting stage win.
                Stage latestStage = stages.FirstOrDefault(s => s.StartsAfter <= time && s.EndsAfter >= time);
                // This is checked against the previous stage before switching, and
                // currentShrinksId limits it to one shrink event per stage id.
                if (current != null && currentShrinksId != current.Id && time >= current.ShrinksAfter)
                {
                    currentShrinksId = current.Id;
                    Subject.OnNext(new StageTriggerArgs(StageTriggerArgs.StateShrink, current)); // Dispatch shrink event
                }

                if (latestStage != null && (current == null || current.Id != latestStage.Id))
                {
                    current = latestStage;
                    Subject.OnNext(new StageTriggerArgs(StageTriggerArgs.StateStart, current));
                }

                // current is never cleared, so after the last stage ends the squeeze keeps running
                // on it.
                if (current != null)
                {
                    Squeeze(engine, current);
                }
            }
        }

        private void Squeeze(Engine engine, Stage currentStage)
        {
            var squeeze = engine.GetTrigger<SqueezeTrigger>();
            var kill = engine.GetTrigger<KillTrigger>();
            Zone zone = ZoneDefines.Layout(currentStage, engine.World, engine.CurrentMillis());
            Stage nextStage = engine.World.NextStageDef(engine.CurrentMillis(), currentStage);
            Zone nextZone = nextStage != null ? ZoneDefines.Layout(nextStage, engine.World, engine.CurrentMillis()) : null;

            float scale = currentStage.CalculateScale(engine.World, engine.CurrentMillis());
            // Before the shrink starts the scale is 1, and the zone stays on the current layout;
            // from then on it moves toward the next one, which it reaches as the shrink ends.
            float rate = currentStage.Shrinks(engine.World, engine.CurrentMillis()) ? scale : 0;
            float nextRadius = nextZone != null ? nextZone.Radius : 0;
            Position nextCenter = nextZone != null ? nextZone.Center : null;

            // With no next stage the radius moves toward 0 and the center stays put; for example,
            // radius 100, next radius 40 and rate 0.25 give 85.
            float radius = MathExtensions.Lerp(zone.Radius, nextRadius, rate);
            Position center = nextCenter != null ? Position.Lerp(zone.Center, nextCenter, rate) : zone.Center;
            int damage = (int)currentStage.Damage;
            // lastSqueezeAt starts at 0, so the first check passes once the clock reaches the
            // delay; later checks wait DamageDelay seconds, so a delay of 2 means every 2000 ms.
            if (lastSqueezeAt + (long)currentStage.DamageDelay * 1000 <= engine.CurrentMillis())
            {
                lastSqueezeAt = engine.CurrentMillis();
                List<Actor> actors = engine.World.Actors;
                List<Actor> aliveActors = actors.Where(actor => !actor.Dead()).ToList();
                // The list holds every living actor outside the radius. Each one is damaged while
                // the list is built, and a kill event is raised for any left at zero health or
                // less.
                List<byte> deadActors = aliveActors.Where(actor =>
                {
                    Position position = actor.Orientation.Position;
                    return Position.Distance(position, center) > radius;
                }).Select(actor =>
                {
                    actor.Damage(damage, true);
                    if (actor.Health <= 0)
                    {
                        kill.Next(new KillTrigger.KillTriggerArgs(KillTrigger.KillTriggerArgs.KillerSqueeze, actor.Identity, null));
                    }
                    return actor.Identity;
                }).ToList();
                // The packet's deduction is the damage only when at least one actor was hit.
                int deduction = deadActors.IsNullOrEmpty() ? 0 : damage;
                squeeze.Next(new Models.Packets.Squeeze(center, radius, nextCenter, nextRadius, deadActors, deduction));
            }
            else
            {
                // Between damage ticks the zone is still sent on each step, with no actors and
                // zero deduction.
                squeeze.Next(new Models.Packets.Squeeze(center, radius, nextCenter, nextRadius, null, 0));
            }
        }


        private List<Stage> stages;
        private Stage current;
        private string currentShrinksId;
        private long lastSqueezeAt;

        public class StageTriggerArgs
        {
            public const int StateStart = 1;
            public const int StateShrink = 2;

            public StageTriggerArgs(int state, Stage stage)
            {
                State = state;
                Stage = stage;
            }

            public int State { get; private set; }
            public Stage Stage { get; private set; }
        }
    }
}

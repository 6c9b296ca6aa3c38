/*
 * Emits each of the hive's spawn waves as it becomes the latest started one by world time; the
 * first step only loads the waves sorted by StartsAfter.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class WaveTrigger : Trigger<Wave>
    {
        public override void Step(Engine engine)
        {
            if (waves == null)
            {
                waves = engine.World.Hive.SpawnWaves.OrderBy(w => w.StartsAfter).ToList();
            }
            else
            {
                long time = engine.World.TimeShift(engine.CurrentMillis()) / 1000;
                // On the sorted list, LastOrDefault picks the most recently started wave, and
                // current makes a wave be emitted only when it differs from the last one emitted.
                Wave latestWave = waves.LastOrDefault(w => w.StartsAfter <= time);
                if (latestWave != null && (current == null || current.Id != latestWave.Id))
                {
                    current = latestWave;
                    Subject.OnNext(current);
                }
            }
        }

        private List<Wave> waves;
        private Wave current;
    }
}

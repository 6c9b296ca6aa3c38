/*
 * Builds a Timeline for a world at a given time. The main work is Slice, the number of
 * milliseconds left until the next stage boundary.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World
{
	public static class TimelineDefines
	{
		public static Timeline NewInstance(
			World world,
			byte aliveCount,
			byte killsCount,
			long currentMillis)
		{
			var currentStage = world.ActiveStage(currentMillis);
			var worldCreatedAt = world.StartsAt();
			var sliceEndsTime = 0L;
			// With no active stage, the countdown runs to the earliest stage start. For example, a
			// world starting at 1,000,000 ms with a first stage at 30 s gives 1,030,000 -
			// 1,010,000 = 20,000 at time 1,010,000. First throws if the hive has no stages.
			if (currentStage == null)
			{
				var stages = world.Hive.Stages.OrderBy(s => s.StartsAfter).ToList();
				var first = stages.First();
				var nextStageStartsMillis = worldCreatedAt + first.StartsAfter * 1000L;
				var sliceDelta = nextStageStartsMillis - currentMillis;
				sliceEndsTime = sliceDelta;
			}
			else
			{
				// While the stage is shrinking, the countdown runs to the stage end; otherwise it
				// runs to when shrinking begins. Stage times are in seconds, hence the multiply by
				// 1000.
				if (currentStage.Shrinks(world, currentMillis)) //IS SHRINKING
				{
					var sliceEndsMillis = worldCreatedAt + currentStage.EndsAfter * 1000L;
					var sliceDelta = sliceEndsMillis - currentMillis;
					sliceEndsTime = sliceDelta;
				}
				else
				{
					var shrinkEndsMillis = worldCreatedAt + currentStage.ShrinksAfter * 1000L;
					var shrinkDelta = shrinkEndsMillis - currentMillis;
					sliceEndsTime = shrinkDelta;
				}
			}
			
			
			// The actor count is cast to byte, so a count above 255 wraps around.
			var timeline = new Timeline
			{
				StartsAfter = world.StartsAfter(currentMillis),
				Slice = sliceEndsTime,
				Actors = (byte) world.Actors.CountSafe(),
				ActorsAlive = aliveCount,
				ActorsKilled = killsCount
			};

			return timeline;
		}
	}
}

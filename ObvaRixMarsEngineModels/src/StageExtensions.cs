/*
 * Gives a stage's shrink progress and whether shrinking has started, using world time in seconds.
 */
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Models
{
    public static class StageExtensions
    {
        public static float CalculateScale(this Stage stage, World.World world, long currentMillis)
        {
            float time = world.TimeShift(currentMillis) / 1000f;
            float shrinkTime = time - stage.ShrinksAfter;
            if (shrinkTime >= 0)
            {
                // With ShrinksAfter 60, EndsAfter 120 and time 90 the result is 30 / 60 = 0.5;
                // nothing caps it, so time 150 gives 1.5.
                return shrinkTime / (stage.EndsAfter - stage.ShrinksAfter);
            }

            return 1;
        }

        public static bool Shrinks(this Stage stage, World.World world, long currentMillis)
        {
            return (world.TimeShift(currentMillis) / 1000) >= stage.ShrinksAfter;
        }
    }
}

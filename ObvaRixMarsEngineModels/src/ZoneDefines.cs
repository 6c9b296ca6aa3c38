/*
 * Places a stage's zone by adding the stage's own offset to the position of the stage before it.
 * It recurses back through earlier stages until World.PreviousStageDef returns null, and the
 * stage's radius is used unchanged.
 */
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Models
{
    public static class ZoneDefines
    {
        public static Zone Layout(Stage stage, World.World world, long currentMillis)
        {
            var zone = new Zone(stage.Id, CalculatePosition(stage, world, currentMillis), stage.Radius);
            return zone;
        }

        static Position CalculatePosition(Stage stageDef, World.World world, long currentMillis)
        {
            if (stageDef == null)
            {
                return new Position(0, 0, 0);
            }

            var axisDirection = stageDef.AxisDirection;

            var squareWidth = stageDef.SquareWidth;
            var squareDirection = stageDef.SquareDirection;

            float resultX;
            float resultY;

            // FixedAxis selects which axis takes the SquareDirection value; the other axis is
            // SquareWidth minus the point coordinate, or its negation when AxisDirection is false.
            if (stageDef.FixedAxis)
            {
                resultX = axisDirection ? squareWidth - stageDef.Point.UnitX : (-squareWidth + stageDef.Point.UnitX);
                resultY = squareDirection;
            }
            else
            {
                resultX = squareDirection;
                resultY = axisDirection ? squareWidth - stageDef.Point.UnitY : (-squareWidth + stageDef.Point.UnitY);
            }

            Position relative = new Position(resultX, 0, resultY);

            Stage prev = world.PreviousStageDef(currentMillis, stageDef);
            
            // For example, FixedAxis and AxisDirection true, SquareWidth 10, Point.UnitX 3 and
            // SquareDirection 2 give the offset (7, 0, 2); with the previous stage at (1, 0, 1),
            // the center is (8, 0, 3).
            var origin = prev == null ? new Position(0, 0, 0) : CalculatePosition(prev, world, currentMillis);
            
            var stagePosition = relative + origin;
            
            return stagePosition;
        }
    }
}

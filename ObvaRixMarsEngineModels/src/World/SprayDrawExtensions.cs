/*
 * Gives a spray its object name by prefixing its Id with a fixed string.
 */
namespace ObvaRix.Mars.Engine.Models.World
{
    public static class SprayDrawExtensions
    {
        public static string ObjectName(this SprayDraw sprayDraw)
        {
            return "wx:spray:" + sprayDraw.Id;
        }
    }
}

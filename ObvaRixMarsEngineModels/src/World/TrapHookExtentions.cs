/*
 * Gives a trap hook its object name by prefixing its Id with a fixed string.
 */
namespace ObvaRix.Mars.Engine.Models.World
{
    public static class TrapHookExtentions
    {
        public static string ObjectName(this TrapHook trapHook)
        {
            return "wx:traphook:" + trapHook.Id;
        }
    }
}

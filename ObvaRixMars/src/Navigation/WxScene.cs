/*
 * Three scenes by name: Root 0, Menu 1 and Hive 2.
 */
namespace ObvaRix.Mars.Navigation
{
    public enum WxScene
    {
        Root,
        Menu,
        Hive,
    }
}

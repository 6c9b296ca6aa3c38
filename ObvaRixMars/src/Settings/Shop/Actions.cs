/*
 * Joins the pack name and a suffix into the action name starterPack1Action1.
 */
namespace ObvaRix.Mars.Settings.Shop
{
    public static class Actions
    {
        public const string StarterPackName = "starterPack1";

        public const string StarterPackActionName = StarterPackName + "Action1";
    }
}

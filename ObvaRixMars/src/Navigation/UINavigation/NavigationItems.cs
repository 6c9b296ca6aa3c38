/*
 * UI navigation targets, with None as the default value 0.
 */
namespace ObvaRix.Mars.Navigation.UINavigation
{
    public enum NavigationItems
    {
        None,
        CollectionScreen,
        Shop,
        Settings,
        SkipBoxTimePopup
    }
}

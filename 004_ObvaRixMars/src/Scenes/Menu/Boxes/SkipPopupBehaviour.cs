using ObvaRix.Mars.Navigation.UINavigation;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// The menu's popup that skips a box's opening time (NavigationItems.SkipBoxTimePopup); it opens
    /// and closes as a navigation item.
    /// </summary>
    public class SkipPopupBehaviour : UiNavogationItemBehaviour
    {
    }
}

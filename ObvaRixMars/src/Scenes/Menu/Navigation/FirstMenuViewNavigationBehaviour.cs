/*
 * The first menu view: on Start it opens itself and then starts the level-up initiator.
 */
using UnityEngine;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.LevelUp;

namespace ObvaRix.Mars.Scenes.Menu.Navigation
{
    public class FirstMenuViewNavigationBehaviour : UiNavogationItemsBehaviour
    {
        [SerializeField] private InitiatorLevelUpBehaviour levelUpInitiator;
        private void Start()
        {
            // Opening comes first, so the view is active before the level-up check runs.
            Open();
            levelUpInitiator.Initialize();
        }
    }
}

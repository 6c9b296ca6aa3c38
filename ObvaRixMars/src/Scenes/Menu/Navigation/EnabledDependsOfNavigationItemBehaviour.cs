/*
 * Shows or hides its own game object whenever the linked navigation item opens or closes.
 * activeWhenOpen picks which of the two events makes it visible.
 */
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Navigation.UINavigation;

namespace ObvaRix.Mars.Scenes.Menu.Navigation
{
    public class EnabledDependsOfNavigationItemBehaviour : MonoBehaviour
    {
        [SerializeField] private UiNavogationItemBehaviour navifationItem;
        [SerializeField] private bool activeWhenOpen;

        private void Awake()
        {
            // AddTo(this) ties both subscriptions to this component, so the event handlers are
            // removed when it is destroyed.
            Observable.FromEvent<UiNavogationItemBehaviour>(x => navifationItem.Opened += x,
                x => navifationItem.Opened -= x).Subscribe(x => gameObject.SetActive(activeWhenOpen)).AddTo(this);
            Observable.FromEvent<UiNavogationItemBehaviour>(x => navifationItem.Closed += x,
                x => navifationItem.Closed -= x).Subscribe(x => gameObject.SetActive(!activeWhenOpen)).AddTo(this);
        }
    }
}

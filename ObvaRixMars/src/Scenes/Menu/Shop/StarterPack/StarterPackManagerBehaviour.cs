/*
 * Passes the current offers to the starter pack popup, both through the inherited Init hookup on
 * Offers and each time the first menu view raises Opened, but only while that view is open and
 * active.
 */
using System;
using UniRx;

using ObvaRix.Mars.Settings.Shop.ShopDataBehaviours;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;

namespace ObvaRix.Mars.Scenes.Menu.Shop.StarterPack
{
    public class StarterPackManagerBehaviour : ShopDataReflectorBehaviour
    {
        [UnityEngine.SerializeField]
        private StarterPackPopupBehaviour starterPackPopupBehaviour;
        [UnityEngine.SerializeField]
        private FirstMenuViewNavigationBehaviour firstMenuView;

        void Start()
        {
            Init(x => x.Offers, x => x.Offers, ActionsUpdated);

            // Reopening the first menu view rechecks Data.Offers, so the popup can show again
            // without any change to the offers.
            Observable.FromEvent<UiNavogationItemBehaviour>(x => firstMenuView.Opened += x, x => firstMenuView.Opened -= x)
                .Subscribe(x => ActionsUpdated(Data.Offers), ex => WxLogger.Err(ex)).AddTo(this);
        }

        private void ActionsUpdated(Offer[] offers)
        {
            if (firstMenuView.IsOpen && firstMenuView.IsActive)
            {
                starterPackPopupBehaviour.ActionsUpdated(offers);
            }
        }
    }
}

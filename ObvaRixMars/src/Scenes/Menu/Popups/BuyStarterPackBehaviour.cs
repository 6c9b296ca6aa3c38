/*
 * Popup offering a starter pack. BuyStarterpack shows the offer's cost, opens the popup, and
 * returns a new Subject that emits true for buy and false for close. Here the button handlers emit
 * and close only while a subject exists, so a press with no pending request does nothing. Any
 * change to the shop's Offers closes the popup.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Popups
{
    public class BuyStarterPackBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private Button[] closeButtons;

        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private Text costText;

        private Subject<bool> subjectButtonsHandler;

        private IDisposable gettingPrice;

        private void Awake()
        {
            buyButton.OnClickAsObservable().Subscribe(_ => BuyButtonHandle());
            foreach (var item in closeButtons)
            {
                item.OnClickAsObservable().Subscribe(_ => CloseButtonHandle());
            }

            // The popup closes whenever the shop data's Offers list changes, so it does not stay
            // open on an old offer.
            ShopManager.Instance.ShopData.OnPropertyChanges(x => x.Offers, x => x.Offers)
                .Subscribe(x => Close()).AddTo(this);
        }

        private void OnDestroy()
        {
            FinishedHandleButtons();
        }

        public IObservable<bool> BuyStarterpack(Offer offer)
        {
            FinishedHandleButtons();
            UpdateViews(offer);
            Open();
            subjectButtonsHandler = new Subject<bool>();

            return subjectButtonsHandler;
        }

        public override void Close()
        {
            base.Close();
            FinishedHandleButtons();
        }

        private void BuyButtonHandle()
        {
            if (subjectButtonsHandler != null)
            {
                subjectButtonsHandler.OnNext(true);
                Close();
            }
        }

        private void CloseButtonHandle()
        {
            if (subjectButtonsHandler != null)
            {
                subjectButtonsHandler.OnNext(false);
                Close();
            }
        }

        /// <summary>
        /// A dollar text is shown at once, e.g. a Cost of 4.99 gives "$4.99". The store's price
        /// string replaces it when it arrives, if it is not null. When Action is set, its cost and
        /// name are used instead of the offer's own.
        /// </summary>
        private void UpdateViews(Offer offer)
        {
            costText.text = string.Format("${0:0.00}", offer.Action?.Cost ?? offer.Cost);
            // The previous price request is disposed, so an older reply cannot overwrite the newer
            // offer's price.
            gettingPrice.DisposeSafe();
            gettingPrice = Store.GetProductPrice(offer.Action?.Name ?? offer.Name)
                .Subscribe(x =>
                {
                    if (costText != null && x != null)
                    {
                        costText.text = x;
                    }
                }, ex => WxLogger.Err(ex)).AddTo(this);
        }

        private void FinishedHandleButtons()
        {
            subjectButtonsHandler.DisposeSafe();
            subjectButtonsHandler = null;
        }
    }
}

/*
 * Runs the starter pack popup. ActionsUpdated finds the offer named "starterPack1", opens the
 * navigation item if needed, fills the price labels and starts the countdown. Prices follow the
 * same pattern as the shop card: an initial label from the offer's currency and cost, later
 * replaced by the store price, with subscriptions disposed on each refresh. Closing or buying sets
 * DidShowStarterPack in PrefsStorage, after which new offers are ignored unless the popup is still
 * open. Each entry of the layout, label and button arrays gets the same update.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Behaviours.Actor;
using System.Collections.Generic;
using ObvaRix.Mars.Settings.Shop;
using System.Linq;

namespace ObvaRix.Mars.Scenes.Menu.Shop.StarterPack
{
    public class StarterPackPopupBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] timerWorkLayouts;
        [SerializeField]
        private GameObject[] timeOutLayouts;
        [SerializeField]
        private Text[] pricesWithOutSale;
        [SerializeField]
        private Text[] pricesWithSale;
        [SerializeField]
        private Button[] closeButtons;
        [SerializeField]
        private Button[] buyButtons;
        [SerializeField]
        private Text valueText;
        [SerializeField]
        private TimerBehaviour timerBehaviour;
        [SerializeField]
        private UiNavogationItemBehaviour navigationItem;
        [SerializeField]
        private ActorSkinBehaviour skinBehaviour;

        private readonly List<IDisposable> gettingPriceDisposable = new List<IDisposable>();
        /// <summary>
        /// The offer last found by ActionsUpdated; BuyPack does nothing while it is null.
        /// </summary>
        private Offer starterPack;

        /// <summary>
        /// Wires every non-null buy and close button; closing counts as having seen the pack, the
        /// same as buying.
        /// </summary>
        [UsedImplicitly]
        void Awake()
        {
            foreach (var buyButton in buyButtons)
            {
                if (buyButton != null)
                {
                    buyButton.OnClickAsObservable().Subscribe(_ => BuyPack()).AddTo(this);
                }
            }
            foreach (var closeButton in closeButtons)
            {
                if (closeButton != null)
                {
                    closeButton.OnClickAsObservable().Subscribe(_ =>
                    {
                        PrefsStorage.Instance.DidShowStarterPack = true;
                        Close();
                    });
                }
            }

        }

        [UsedImplicitly]
        void Start()
        {
            valueText.text = @"Value".GetString();
        }

        /// <summary>
        /// The flag is set before the purchase starts, so later offer updates skip the popup once
        /// it is closed.
        /// </summary>
        private void BuyPack()
        {
            if (starterPack != null)
            {
                PrefsStorage.Instance.DidShowStarterPack = true;
                Close();
                ShopManager.Instance.BuyItem(starterPack);
            }
        }

        /// <summary>
        /// The timer is reset on every call, even when nothing else happens. Work proceeds when the
        /// pack hasn't been shown yet or the popup is already open, so an open popup keeps
        /// refreshing its prices. For example, with the flag set and the popup closed, it stays
        /// closed. A null array or a missing "starterPack1" offer closes it.
        /// </summary>
        public void ActionsUpdated(Offer[] offers)
        {
            timerBehaviour.ResetTimer();
            if (!PrefsStorage.Instance.DidShowStarterPack || navigationItem.IsOpen)
            {
                starterPack = offers?.FirstOrDefault(x => "starterPack1".Equals(x.Name));
                if (starterPack != null)
                {
                    if (!navigationItem.IsOpen)
                    {
                        navigationItem.Open();
                    }
                    UpdatePriceText(starterPack);
                    AddedTimer(starterPack);
                }
                else
                {
                    Close();
                }
            }
        }

        private void Close()
        {
            navigationItem.Close();
        }
        
        /// <summary>
        /// Regular prices use the offer's own name and cost. Sale prices, written only when an
        /// Action exists, use the action's name and cost.
        /// </summary>
        private void UpdatePriceText(Offer offer)
        {
            ClearGettingPrice();

            foreach (var textPrice in pricesWithOutSale)
            {
                var locaTextPrice = textPrice;
                textPrice.text = offer.Currency.GetPriceLabel(offer.Cost);
                var subscription2 = Store.GetProductPrice(offer.Name).Subscribe(x =>
                {
                    if (null != locaTextPrice && null != x)
                    {
                        locaTextPrice.text = x;
                    }
                }, WxLogger.Err);

                gettingPriceDisposable.Add(subscription2);
            }
            if (offer.Action != null)
            {
                foreach (var textPrice in pricesWithSale)
                {
                    var locaTextPrice = textPrice;
                    textPrice.text = offer.Currency.GetPriceLabel(offer.Action.Cost);
                    var subscription = Store.GetProductPrice(offer.Action.Name).Subscribe(x =>
                    {
                        if (null != locaTextPrice && null != x)
                        {
                            locaTextPrice.text = x;
                        }
                    }, WxLogger.Err);
                    
                    gettingPriceDisposable.Add(subscription);
                }
            }

        }
        private void AddedTimer(Offer offer)
        {
            // The lifted comparison is false for a null Action or TimeLeft, so those cases, like
            // TimeLeft 0, show the timed-out layout at once.
            if (offer.Action?.TimeLeft > 0)
            {
                TimeIn();
                timerBehaviour.StartTimer(offer.Action.TimeLeft ?? 0, Strings.StarterpackPopupProccesingTime)
                    .Subscribe(_ =>
                    {
                        TimeOut();
                    });
            }
            else
            {
                TimeOut();
            }
        }

        /// <summary>
        /// TimeIn and TimeOut flip the two layout sets in opposite directions, skipping null
        /// entries.
        /// </summary>
        private void TimeIn()
        {
            foreach (var workLayout in timerWorkLayouts)
            {
                if (workLayout != null)
                {
                    workLayout.gameObject.SetActive(true);
                }
            }
            foreach (var outLayout in timeOutLayouts)
            {
                if (outLayout != null)
                {
                    outLayout.gameObject.SetActive(false);
                }
            }
        }

        private void TimeOut()
        {
            foreach (var workLayout in timerWorkLayouts)
            {
                if (workLayout != null)
                {
                    workLayout.gameObject.SetActive(false);
                }
            }
            foreach (var outLayout in timeOutLayouts)
            {
                if (outLayout != null)
                {
                    outLayout.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Disposes every stored price subscription, then empties the list, so discarded requests
        /// stop writing labels.
        /// </summary>
        private void ClearGettingPrice()
        {
            foreach (var disposable in gettingPriceDisposable)
            {
                disposable.DisposeSafe();
            }
            gettingPriceDisposable.Clear();
        }
    }
}

/*
 * Shows one shop offer as a card: assigning CurrentItem rebuilds the title, icon, countdown and
 * price labels, and the buy button routes clicks to BuyItem. Prices are first written from the
 * offer's own currency and cost, then overwritten when the store returns a price for the product
 * name. Those store subscriptions are kept in a list and disposed before each refresh. The
 * countdown switches between the running-timer and timed-out layouts. Only the offer named
 * "starterPack1" can be bought from here, through the starter pack purchase flow.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Util;
using System.Collections.Generic;
using ObvaRix.Mars.Settings;
using System.Linq;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Scenes.Menu.Navigation;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopOfferItemBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Button buyButton;

        [SerializeField]
        private TimerBehaviour timerBehaviour;
        [SerializeField]
        private GameObject timerWorkLayout;
        [SerializeField]
        private GameObject timeOutLayout;
        [SerializeField]
        private Text[] pricesWithOutSale;
        [SerializeField]
        private Text[] pricesWithSale;

        /// <summary>
        /// Pending store price requests for the current offer; cleared on each refresh so a late
        /// reply for an earlier offer can't overwrite the labels.
        /// </summary>
        private readonly List<IDisposable> gettingPriceDisposable = new List<IDisposable>();

        private Offer currentItem;
        public Offer CurrentItem
        {
            get { return currentItem; }
            // Every assignment, even of the same offer, redraws the whole card.
            set
            {
                currentItem = value;
                UpdatedItem(value);
            }
        }

        void Awake()
        {
            // AddTo ties the click subscription to this object's lifetime.
            buyButton.OnClickAsObservable().Subscribe(_ => BuyItem()).AddTo(this);
        }

        private void UpdatedItem(Offer value)
        {
            // The timer part runs only when both the timer and the timed-out layout are assigned.
            // An offer without Action or TimeLeft resets the timer and shows the timed-out layout.
            if (null != timerBehaviour && null != timeOutLayout)
            {
                if (value.Action != null && value.Action.TimeLeft.HasValue)
                {
                    TimeIn();
                    timerBehaviour.StartTimer(value.Action.TimeLeft.Value, Strings.StarterpackProccesingTime)
                        .Subscribe(_ =>
                        {
                            TimeOut();
                        });
                }
                else
                {
                    timerBehaviour.ResetTimer();
                    TimeOut();
                }
            }

            if (null != title)
            {
                title.text = Strings.GetTitleActions(value);
            }
            UpdatePriceText(value);
            if (null != image)
            {
                image.sprite = MenuItemStorageBehaviour.Instance.GetShopOfferIcon(value);
            }
        }

        private void UpdatePriceText(Offer value)
        {
            ClearGettingPrice();

            if (value.Action != null)
            {
                foreach (var textPrice in pricesWithSale.Where(x => null != x))
                {
                    var locaTextPrice = textPrice;
                    // An initial label from the currency and the action's cost is shown at once.
                    // The store price replaces it only if it arrives non-null, and errors are only
                    // logged.
                    textPrice.text = value.Currency.GetPriceLabel(value.Action.Cost);

                    var subscription = Store.GetProductPrice(value.Action.Name).Subscribe(x =>
                    {
                        if (null != locaTextPrice && null != x)
                        {
                            locaTextPrice.text = x;
                        }
                    }, ex => WxLogger.Err(ex));
                    gettingPriceDisposable.Add(subscription);
                }
            }

            foreach (var textPrice in pricesWithOutSale.Where(x => null != x))
            {
                var locaTextPrice = textPrice;
                textPrice.text = value.Currency.GetPriceLabel(value.Cost);
                var subscription2 = Store.GetProductPrice(value.Name).Subscribe(x =>
                {
                    if (null != locaTextPrice && null != x)
                    {
                        locaTextPrice.text = x;
                    }
                }, ex => WxLogger.Err(ex));

                gettingPriceDisposable.Add(subscription2);
            }
        }

        private void BuyItem()
        {
            var action = CurrentItem;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

            if (action == null) return;
            // Other offers get only the click sound. For the starter pack, the shop purchase runs
            // only after the purchase flow emits true.
            if ("starterPack1".Equals(action.Name))
            {
                RootMenuNavigationBehaviour.Instance.BuyStarterPackBehaviour
                    .BuyStarterpack(action)
                    .Where(x => x)
                    .Subscribe(x => ShopManager.Instance.BuyItem(action), ex => WxLogger.Err(ex)).AddTo(this);
            }
        }
        
        /// <summary>
        /// Disposes every pending price subscription before the list is emptied, so no callback
        /// from a discarded request still writes a label.
        /// </summary>
        private void ClearGettingPrice()
        {
            foreach (var disposable in gettingPriceDisposable)
            {
                disposable.DisposeSafe();
            }
            gettingPriceDisposable.Clear();
        }

        private void TimeIn()
        {
            timerWorkLayout.gameObject.SetActive(true);
            timeOutLayout.gameObject.SetActive(false);
        }

        private void TimeOut()
        {
            if (null == timerWorkLayout || null == timeOutLayout) return;

            timerWorkLayout.gameObject.SetActive(false);
            timeOutLayout.gameObject.SetActive(true);
        }
    }
}

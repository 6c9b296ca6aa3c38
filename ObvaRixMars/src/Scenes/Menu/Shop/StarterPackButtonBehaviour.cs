/*
 * Drives the starter-pack button from offer data. Each offers update disposes the previous
 * countdown and price subscriptions, then looks for the offer named "starterPack1". When it is
 * found, the button shows fallback cost labels that store prices replace. If the offer's action
 * has time left, a sale price and a once-a-second countdown are shown as well. When there is no
 * action time, or the countdown runs out, the sale price is hidden and "Limited time offer" is
 * shown. Without the offer, the button's GameObject is deactivated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Shop.ShopDataBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class StarterPackButtonBehaviour : ShopDataReflectorBehaviour
    {
        private IDisposable timer;
        /// <summary>
        /// Store-price subscriptions for the main and sale prices. They are not tied to the
        /// component with AddTo, so ClearGettingPrice alone ends them.
        /// </summary>
        private readonly List<IDisposable> gettingPriceDisposable = new List<IDisposable>();
        /// <summary>
        /// Seconds elapsed since the current countdown started.
        /// </summary>
        private long timerTick = 0;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text waitTimeText;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Text priceSaleText;

        private GameObject SaleObject => priceSaleText.gameObject;

        private void Start()
        {
            Init(x => x.Offers, data => data.Offers, ActionsUpdated);
        }

        private void ActionsUpdated(Offer[] offers)
        {
            // Reset first, so a countdown for a replaced offer stops and the next one counts from
            // zero.
            ResetTimer();
            // A null offers array is treated as having no starter pack.
            var mainStarterPack = offers?.FirstOrDefault(x => "starterPack1".Equals(x.Name));
            if (mainStarterPack != null)
            {
                gameObject.SetActive(true);
                UpdatePriceText(mainStarterPack);
                AddedTimer(mainStarterPack);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private void UpdatePriceText(Offer starterpack)
        {
            ClearGettingPrice();
            priceText.text = starterpack.Currency.GetPriceLabel(starterpack.Cost);
            // The main price is looked up by the offer's Name, and the sale price by its action's
            // Name.
            var gContainer = Store.GetProductPrice(starterpack.Name)
                .Subscribe(x =>
                           {
                               if (priceText != default && x != null)
                               {
                                   priceText.text = x;
                               }
                           },
                           ex => WxLogger.Err(ex));
            gettingPriceDisposable.Add(gContainer);
            if (starterpack.Action != null)
            {
                priceSaleText.text = starterpack.Currency.GetPriceLabel(starterpack.Action.Cost);
                gContainer = Store.GetProductPrice(starterpack.Action.Name)
                    .Subscribe(x =>
                               {
                                   if (priceSaleText != default && x != null)
                                   {
                                       priceSaleText.text = x;
                                   }
                               },
                               ex => WxLogger.Err(ex));
                gettingPriceDisposable.Add(gContainer);
            }
        }
        

        private void AddedTimer(Offer starterpack)
        {
            // With a null Action or null TimeLeft the lifted comparison is false, so the else
            // branch hides the sale.
            if (starterpack.Action?.TimeLeft > 0)
            {
                SaleObject.SetActive(true);
                waitTimeText.text = Strings.StarterpackProccesingTime(starterpack.Action.TimeLeft ?? 0);
                // Timer(1s).Repeat() fires about once a second; AddTo(this) also ends it when the
                // component is destroyed.
                timer = Observable
                    .Timer(TimeSpan.FromSeconds(1))
                    .Repeat()
                    .SubscribeOnMainThread()
                    .Subscribe(_ => TimerTick(starterpack))
                    .AddTo(this);
            }
            else
            {
                waitTimeText.text = _.GetString("Limited time offer").ToUpper();
                SaleObject.SetActive(false);
            }
        }

        private void TimerTick(Offer starterpack)
        {
            if (starterpack.Action.TimeLeft != null)
            {
                var time = starterpack.Action.TimeLeft.Value;
                // Increments the field and uses the new value, so tick counts seconds since the
                // timer started.
                var tick = timerTick += 1;
                // TimeLeft is never changed; the remaining time is derived from the tick count.
                // With TimeLeft 5000, three ticks leave 2000, and the fifth tick reaches 0 and
                // ends the offer display.
                var msec = time - (tick * 1000L);
                if (msec > 0)
                {
                    waitTimeText.text = Strings.StarterpackProccesingTime(msec);
                }
                else
                {
                    waitTimeText.text = _.GetString("Limited time offer").ToUpper();
                    SaleObject.SetActive(false);
                    // Disposes the timer from inside its own callback, which stops further ticks.
                    ResetTimer();
                }
            }
        }

        private void ResetTimer()
        {
            timer.DisposeSafe();
            // Cleared so the next countdown counts from its own start.
            timerTick = 0;
        }

        private void ClearGettingPrice()
        {
            foreach (var gDispouse in gettingPriceDisposable)
            {
                gDispouse.DisposeSafe();
            }

            // Emptied after disposal so the next update starts with a fresh list.
            gettingPriceDisposable.Clear();
        }
    }
}

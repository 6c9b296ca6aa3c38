/*
 * Shows one shop product card and runs its purchase flow. Assigning CurrentItem fills in the
 * title, icon and price, and for in-app products the popularity, best-price and save badges. For
 * real-money products the cost label is shown first and replaced by the store's price when it
 * arrives; only the latest price subscription is kept. BuyItem branches on product type and
 * hard-currency balance. It goes through confirmation popups, redirects to the in-app tab when
 * currency is short, and hands actual purchases to ShopManager.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services.InAppPurchases;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopItemBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Pairs a badge object with its text so both are assigned in the inspector. Calls on
        /// either are skipped when the reference is null.
        /// </summary>
        [Serializable]
        private struct Label
        {
            [SerializeField]
            private GameObject gameObject;
            
            [SerializeField]
            private Text text;

            public GameObject GameObject => gameObject;

            public Text Text => text;
        }
        
        /// <summary>
        /// The pending store-price subscription for the current item, disposed when another item is
        /// assigned.
        /// </summary>
        private IDisposable gettingPrice;
        
        [SerializeField]
        private Text title;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Label hitLabel;

        [SerializeField]
        private Label saveLabel;

        [SerializeField]
        private Label bestPriceLebel;

        private ShopElementIdentificator currentItem;

        public ShopElementIdentificator CurrentItem
        {
            get => currentItem;
            set
            {
                // Every assignment re-renders the card, including reassigning the same item, and
                // restarts the price lookup.
                currentItem = value;
                UpdatedItem(value);
            }
        }

        private void UpdatedItem(ShopElementIdentificator value)
        {
            if (null != priceText)
            {
                // The configured cost label stays as the fallback until the store answers.
                priceText.text = value.Product.Currency.GetPriceLabel(value.Product.Cost);
                IDisposable gPrice = null;
                if (value.Product.Currency == Currency.Real)
                {
                    gPrice = Store.GetProductPrice(value.Product.Id)
                        .Subscribe(x =>
                            {
                                // Null replies are ignored, so the fallback label remains.
                                if (priceText != default && x != null)
                                {
                                    priceText.text = x;
                                }
                            },
                            ex => WxLogger.Err(ex))
                        .AddTo(this);
                }

                // Called even with null for non-real currencies, so a late store reply for a
                // previous item cannot overwrite this item's label.
                UpdatedGettingPrice(gPrice);
            }
            
            title.text = Strings.GetTitleShopItem(value.Product).ToUpper();
            image.sprite = MenuItemStorageBehaviour.Instance.GetShopIcon(value);
            // Badges are only touched for in-app products; for other types their active state and
            // text are left as they were.
            if (value.Product.Type == ProductType.Inapp)
            {
                hitLabel.GameObject?.SetActive(value.Product.Hit);
                hitLabel.Text?.SetString(_.GetString("Most popular").ToUpper());
                bestPriceLebel.GameObject?.SetActive(value.Product.BestPrice);
                bestPriceLebel.Text?.SetString(_.GetString("Best price").ToUpper());
                saveLabel.GameObject?.SetActive(value.Product.Save > 0);
                // For example, a Save of 20 gives "+20% " followed by the localized "Value", all
                // upper-cased.
                saveLabel.Text?.SetString($"+{value.Product.Save}% {_.GetString("Value")}".ToUpper());
            }
        }

        [UsedImplicitly]
        public void BuyItem()
        {
            var item = CurrentItem;
            // Does nothing when no item has been assigned.
            if (item == null)
            {
                return;
            }

            // Chests always open the box popup first, and Where(x => x) lets only a confirmation
            // through.
            if (item.ProductType == ProductType.Chest)
            {
                // When hard currency is short, confirming the box does not buy it. It opens the
                // need-more-currency popup, and confirming that navigates to the in-app tab.
                if (item.Product.Currency == Currency.Hard && MetaManager.Instance.MetaData.Hard < item.Product.Cost)
                {
                    RootMenuNavigationBehaviour
                        .Instance
                        .BuyBoxPopupBehaviour
                        .BuyBox(item)
                        .Where(x => x)
                        .Subscribe(_ =>
                            {
                                RootMenuNavigationBehaviour
                                    .Instance
                                    .NeedMoreCurrencyPopupBehaviour
                                    .GoToShop(ProductType.Inapp)
                                    .Where(x => x)
                                    .Subscribe(x =>
                                        {
                                            RootMenuNavigationBehaviour
                                                .Instance
                                                .ShopNavigationBehaviour
                                                .NavigateTo(ProductType.Inapp);
                                        });
                            });
                }
                else
                {
                    RootMenuNavigationBehaviour
                        .Instance
                        .BuyBoxPopupBehaviour
                        .BuyBox(item)
                        .Where(x => x)
                        .Subscribe(x =>
                                       ShopManager
                                           .Instance
                                           .BuyItem(item.Product),
                                   ex => WxLogger.Err(ex));
                }

                // Returns so chests never reach the generic branches below.
                return;
            }

            // Non-chest items that cost more hard currency than the balance go straight to the
            // need-more-currency popup without a confirmation step.
            if (item.Product.Currency == Currency.Hard && MetaManager.Instance.MetaData.Hard < item.Product.Cost)
            {
                RootMenuNavigationBehaviour
                    .Instance
                    .NeedMoreCurrencyPopupBehaviour
                    .GoToShop(ProductType.Inapp)
                    .Where(x => x)
                    .Subscribe(x =>
                        {
                            RootMenuNavigationBehaviour
                                .Instance
                                .ShopNavigationBehaviour
                                .NavigateTo(ProductType.Inapp);
                        });
            }
            else if (item.ProductType == ProductType.Inapp)
            {
                // In-app products are bought with no confirmation popup from this code.
                ShopManager
                    .Instance
                    .BuyItem(item.Product);
            }
            else
            {
                // All other products get an "Are you sure?" popup with "No thanks" and "Yes"
                // buttons, and the purchase action is passed along with the "Yes" label.
                RxSharedUIPresenter
                    .PopupObservable
                    .MakeSure(Mars.Navigation.WxScene.Menu,
                              popup =>
                                  {
                            popup.InitButtons(new PopupButtonsBehaviour.ButtonConfig(
                                                  _.GetString("No thanks").ToUpper(),
                                                  PopupButtonBehaviour.ButtonTypeStyle.None),
                                                  new PopupButtonsBehaviour.ButtonConfig(_.GetString("Yes").ToUpper(),
                                                  PopupButtonBehaviour.ButtonTypeStyle.Yellow));
                            popup.TitleText = _.GetString("Are you sure?").ToUpper();
                            popup.BodyText = _.GetString("Are you sure you want to make purchase?");
                        },
                              _.GetString("Yes").ToUpper(),
                              () => ShopManager
                                  .Instance
                                  .BuyItem(item.Product));

                // Only this branch plays the click sound.
                SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.ButtonClick);
            }
        }

        private void UpdatedGettingPrice(IDisposable newGetting)
        {
            if (gettingPrice != null)
            {
                // The previous subscription is disposed before replacement; passing null just
                // clears it.
                gettingPrice.Dispose();
                gettingPrice = null;
            }

            gettingPrice = newGetting;
        }
    }
}

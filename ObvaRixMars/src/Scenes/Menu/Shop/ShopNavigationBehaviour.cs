/*
 * Opens the shop navigation item and moves its layout to a product section. The three section
 * buttons map to Currency, Inapp and Consumable, and other components such as the go-to-shop
 * buttons call NavigateTo directly.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;
using Sound = ObvaRix.Mars.Scenes.SharedElements.Sounds.Sound;
using SoundsManagerBehaviour = ObvaRix.Mars.Scenes.SharedElements.Sounds.SoundsManagerBehaviour;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class ShopNavigationBehaviour : MonoBehaviour
    {

        [SerializeField]
        private UiNavogationItemBehaviour shopNavigationItem;

        [SerializeField]
        private SetAnchorInShopLayout anchorInShopLayout;

        [SerializeField]
        private Button navigationToSoftButton;

        [SerializeField]
        private Button navigationToHardButtons;

        [SerializeField]
        private Button navigationToMedKitButtons;

        private void Awake()
        {
            navigationToSoftButton.onClick.AsObservable()
                .Subscribe(_ => NavigateTo(ProductType.Currency))
                .AddTo(this);

            navigationToHardButtons.onClick.AsObservable()
                .Subscribe(_ => NavigateTo(ProductType.Inapp))
                .AddTo(this);

            navigationToMedKitButtons.onClick.AsObservable()
                .Subscribe(_ => NavigateTo(ProductType.Consumable))
                .AddTo(this);
        }

        /// <summary>
        /// The click sound plays only when the shop is already open. Open is called every time, and
        /// then the layout anchor moves to the section for the type.
        /// </summary>
        public void NavigateTo(ProductType type)
        {
            if (shopNavigationItem.IsOpen)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            }
            shopNavigationItem.Open();
            anchorInShopLayout.SetAnchor(type);
        }

    }
}

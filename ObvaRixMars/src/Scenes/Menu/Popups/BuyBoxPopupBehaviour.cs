/*
 * Popup that shows one shop box before purchase and reports the player's choice as a bool stream.
 * BuyBox fills the views through the BoxType setter, opens the popup, and returns a fresh Subject.
 * The shop button emits true and any close button emits false; both then close the popup. Close
 * and OnDestroy dispose and null the subject, so each BuyBox observable gets at most one value.
 * Button presses with no subject only close the popup.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Popups
{
    public class BuyBoxPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text moneyCounText;

        [SerializeField]
        private Text blueprintCounText;

        [SerializeField]
        private Text uncommonCounText;

        [SerializeField]
        private Text rareCounText;

        [SerializeField]
        private Text priceText;

        [SerializeField]
        private Text topLevelText;

        [SerializeField]
        private Text bottomLevelText;

        [SerializeField]
        private Image boxImage;

        [Header("Buttons")]
        [SerializeField]
        private Button goToShopButton;

        [SerializeField]
        private Button[] closePopupButtons;

        private ShopElementIdentificator boxType;

        /// <summary>
        /// Setting the box re-renders every popup view from it, so the views are current before
        /// Open runs.
        /// </summary>
        ShopElementIdentificator BoxType
        {
            get { return boxType; }
            set
            {
                boxType = value;
                UpdateCurrencyType(value);
            }
        }

        private Subject<bool> subjectButtonsHandler;

        private void Awake()
        {
            // Click subscriptions are tied to this component with AddTo and end when it is
            // destroyed.
            goToShopButton.OnClickAsObservable().Subscribe(BuyBoxHandle).AddTo(this);

            foreach (var button in closePopupButtons)
            {
                button.OnClickAsObservable().Subscribe(CloseButtonHandle).AddTo(this);
            }
        }

        private void OnDestroy()
        {
            FinishedHandleButtons();
        }

        public override void Close()
        {
            base.Close();
            FinishedHandleButtons();
        }

        /// <summary>
        /// The earlier subject is disposed and replaced, so a caller still holding an older
        /// observable receives nothing more.
        /// </summary>
        public IObservable<bool> BuyBox(ShopElementIdentificator currencyType)
        {
            BoxType = currencyType;
            Open();
            FinishedHandleButtons();
            subjectButtonsHandler = new Subject<bool>();

            return subjectButtonsHandler;
        }

        /// <summary>
        /// Emits true before Close, because Close disposes and nulls the subject.
        /// </summary>
        private void BuyBoxHandle(Unit a)
        {
            if (subjectButtonsHandler != null)
            {
                subjectButtonsHandler.OnNext(true);
            }

            Close();
        }

        private void CloseButtonHandle(Unit a)
        {
            if (subjectButtonsHandler != null)
            {
                subjectButtonsHandler.OnNext(false);
            }

            Close();
        }

        /// <summary>
        /// Both level texts put the meta data's PowerLevel inside a rich-text color tag. The other
        /// texts come from box.Product; e.g. MinSoftPerChest 100 and MaxSoftPerChest 200 show
        /// "100-200".
        /// </summary>
        private void UpdateCurrencyType(ShopElementIdentificator box)
        {
            topLevelText.text = string.Format("{0} {1}", @_.GetString("Collection level").ToUpper(),
                string.Format("<color=#FFBE26>{0}</color>", MetaManager.Instance.MetaData.PowerLevel));

            bottomLevelText.text =
                String.Format(
                    @_.GetString("Сontent for the current collection level (the current level of the {0} collection)"),
                    string.Format("<color=#FFBE26>{0}</color>", MetaManager.Instance.MetaData.PowerLevel));

            boxImage.sprite = MenuItemStorageBehaviour.Instance.GetShopIcon(box);

            titleText.text = Strings.GetTitleShopItem(box.Product).ToUpper();
            moneyCounText.text = string.Format("{0}-{1}", box.Product.MinSoftPerChest, box.Product.MaxSoftPerChest);
            blueprintCounText.text = string.Format("x{0}", box.Product.PlCardsPerChest);
            uncommonCounText.text = string.Format("x{0}", box.Product.GuaranteedUncommon);
            rareCounText.text = string.Format("x{0}", box.Product.GuaranteedRare);
            priceText.text = Strings.GetFormatedNumber(box.Product.Cost.ToInt());
        }

        /// <summary>
        /// After this, button handlers skip OnNext and only close the popup.
        /// </summary>
        private void FinishedHandleButtons()
        {
            subjectButtonsHandler.DisposeSafe();
            subjectButtonsHandler = null;
        }
    }
}

/*
 * Popup shown when the player lacks a currency, offering to go to the shop. GoToShop sets the
 * currency type, which shows only the GameObjects configured for that ProductType. It then opens
 * the popup and returns a new Subject. The shop button emits true and the close buttons emit
 * false; each then closes the popup, which disposes the subject.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Popups
{
    public class NeedMoreCurrencyPopupBehaviour : UiNavogationItemBehaviour
    {
        /// <summary>
        /// Inspector-editable pairing of a product type with the objects shown for it; a type may
        /// appear in several entries.
        /// </summary>
        [Serializable]
        private class TypeObject
        {
            [UsedImplicitly]
            public ProductType Type;

            [UsedImplicitly]
            public GameObject[] Objects;
        }

        [SerializeField]
        private TypeObject[] typeObjects;

        [Header("Buttons")]
        [SerializeField]
        private Button goToShopButton;

        [SerializeField]
        private Button[] closePopupButtons;

        private ProductType currentcyType;
        ProductType CurrentcyType
        {
            get { return currentcyType; }
            set
            {
                currentcyType = value;
                UpdateCurrencyType(value);
            }
        }

        private Subject<bool> subjectButtonsHandler;

        private void Awake()
        {
            goToShopButton.OnClickAsObservable().Subscribe(GoToShopHandle).AddTo(this);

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
        /// Views are updated before Open, and the previous subject is disposed before the new one
        /// is returned.
        /// </summary>
        public IObservable<bool> GoToShop(ProductType currencyType)
        {
            CurrentcyType = currencyType;
            Open();
            FinishedHandleButtons();
            subjectButtonsHandler = new Subject<bool>();

            return subjectButtonsHandler;
        }

        /// <summary>
        /// OnNext runs before Close because Close disposes and nulls the subject.
        /// </summary>
        private void GoToShopHandle(Unit a)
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
        /// Objects of other types are hidden before those of the chosen type are shown, so an
        /// object listed under both ends up visible. A type with no entry leaves every listed
        /// object hidden.
        /// </summary>
        private void UpdateCurrencyType(ProductType value)
        {
            typeObjects.Where(x => x.Type != value).SelectMany(x => x.Objects).ToList()
                .ForEach(x => x.gameObject.SetActive(false));

            typeObjects.Where(x => x.Type == value).SelectMany(x => x.Objects).ToList()
                .ForEach(x => x.gameObject.SetActive(true));

        }

        private void FinishedHandleButtons()
        {
            subjectButtonsHandler.DisposeSafe();
            subjectButtonsHandler = null;
        }
    }
}

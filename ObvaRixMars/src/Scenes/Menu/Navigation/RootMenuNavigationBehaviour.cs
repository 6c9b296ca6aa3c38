/*
 * Root navigation for the menu scene, published as a static Instance so other menu code can reach
 * its shop, popup, friends and tutorial parts. Awake wires every top-bar button to a navigation
 * item or to a shop section. It then listens for navigation-tree changes to keep the back button
 * and click sound in step, initializes the children and opens the first menu view. Going back
 * first clears the selected slot information, if there is any, before moving back in the tree.
 * Shop navigation from elsewhere goes through a confirmation popup first.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.LevelUp;
using ObvaRix.Mars.Scenes.Menu.Popups;
using ObvaRix.Mars.Scenes.Menu.Shop;
using ObvaRix.Mars.Scenes.Menu.Tutorial;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Menu.Navigation
{
    public class RootMenuNavigationBehaviour : UiNavogationItemsBehaviour
    {
        [Header("Buttons")] [SerializeField] private Button backButton;
        [SerializeField] private Button shopButton;
        [SerializeField] private Button collectionButton;
        [SerializeField] private Button profileButton;
        [SerializeField] private Button addSoftButton;
        [SerializeField] private Button addHardButton;
        [SerializeField] private Button leaderboardButton;
        [SerializeField] private Button settingsButton;
        [SerializeField] private Button customizeButton;
        [SerializeField] private Button friendButton;
        [SerializeField] private Button addFriendButton;
        [SerializeField] private Button openTutorialButton;
        
        [Header("Views")] 
        [SerializeField] private GameObject backButtonObject;
        
        [Header("Navigation Item")]
        [SerializeField] private UiNavogationItemBehaviour collectionItem;
        [SerializeField] private UiNavogationItemBehaviour profileItem;
        [SerializeField] private UiNavogationItemBehaviour settingsItem;
        [SerializeField] private UiNavogationItemBehaviour leaderboardItem;
        [SerializeField] private UiNavogationItemBehaviour customizeItem;
        [SerializeField] private UiNavogationItemBehaviour friendsItem;
        [SerializeField] private UiNavogationItemBehaviour addFriendItem;
        [SerializeField] private TutorialNavigationBehaviour tutorialNavigationBehaviour;
        
        [Header("Custom Items")]
        [SerializeField] private ShopNavigationBehaviour shopNavigationBehaviour;
        [SerializeField] private NeedMoreCurrencyPopupBehaviour needMoreCurrencyPopupBehaviour;
        [SerializeField] private BuyBoxPopupBehaviour buyBoxPopupBehaviour;
        [SerializeField] private BuyStarterPackBehaviour buyStarterPackBehaviour;
        [SerializeField] private Scenes.Menu.Boxes.SkipPopupBehaviour skipPopupBehaviour;
        /// <summary>
        /// Set in Awake; it stays pointing at this component after it is destroyed unless another
        /// instance replaces it.
        /// </summary>
        public static RootMenuNavigationBehaviour Instance { get; private set; }
        public BuyStarterPackBehaviour BuyStarterPackBehaviour => buyStarterPackBehaviour;
        public BuyBoxPopupBehaviour BuyBoxPopupBehaviour => buyBoxPopupBehaviour;
        public NeedMoreCurrencyPopupBehaviour NeedMoreCurrencyPopupBehaviour => needMoreCurrencyPopupBehaviour;
        public ShopNavigationBehaviour ShopNavigationBehaviour => shopNavigationBehaviour;
        public Scenes.Menu.Boxes.SkipPopupBehaviour SkipPopupBehaviour => skipPopupBehaviour;
        public UiNavogationItemBehaviour FriendsItem => friendsItem;
        public TutorialNavigationBehaviour TutorialBehaviour => tutorialNavigationBehaviour;

        /// <summary>
        /// False until the first back-button update, so that the opening of the first view plays no
        /// click sound.
        /// </summary>
        private bool initedNavigation;
        private void Awake()
        {
            // Assigned before anything else so that children initialized below can already reach
            // Instance.
            Instance = this;
            // In the editor, reading .name on an unassigned Unity reference throws, so a missing
            // inspector link fails here at once; the IsNullOrEmpty result is ignored.
            CheckAllReferences();
            SetHandlingButtons();
            // Subscribed before InitAllChild and OpenFirsView so that tree changes made while
            // opening the first view also update the back button.
            Observable.FromEvent(x => UpdatedNavigationTree += x, x => UpdatedNavigationTree -= x).Subscribe(x => UpdatedVisibleBackButton(), ex => WxLogger.Err(ex)).AddTo(this);
            InitAllChild();
            OpenFirsView();
        }

        private void CheckAllReferences()
        {
            // Outside the editor no reference check runs at all.
            if (!RichUnity.IsAnyEditor()) return;
            addFriendItem.name.IsNullOrEmpty();
            friendsItem.name.IsNullOrEmpty();
            backButton.name.IsNullOrEmpty();
            shopButton.name.IsNullOrEmpty();
            collectionButton.name.IsNullOrEmpty();
            profileButton.name.IsNullOrEmpty();
            addSoftButton.name.IsNullOrEmpty();
            addHardButton.name.IsNullOrEmpty();
            leaderboardButton.name.IsNullOrEmpty();
            settingsButton.name.IsNullOrEmpty();
            customizeButton.name.IsNullOrEmpty();
            backButtonObject.name.IsNullOrEmpty();
            collectionItem.name.IsNullOrEmpty();
            profileItem.name.IsNullOrEmpty();
            settingsItem.name.IsNullOrEmpty();
            leaderboardItem.name.IsNullOrEmpty();
            customizeItem.name.IsNullOrEmpty();
            shopNavigationBehaviour.name.IsNullOrEmpty();
            needMoreCurrencyPopupBehaviour.name.IsNullOrEmpty();
            buyBoxPopupBehaviour.name.IsNullOrEmpty();
            buyStarterPackBehaviour.name.IsNullOrEmpty();
            skipPopupBehaviour.name.IsNullOrEmpty();
            tutorialNavigationBehaviour.name.IsNullOrEmpty();
        }

        private void SetHandlingButtons()
        {
            // ProductType.None opens the shop without a section; the soft and hard currency
            // buttons open the Currency and Inapp sections.
            shopButton.OnClickAsObservable().Subscribe(_ => shopNavigationBehaviour.NavigateTo(ProductType.None)).AddTo(this);
            addSoftButton.OnClickAsObservable().Subscribe(_ => shopNavigationBehaviour.NavigateTo(ProductType.Currency)).AddTo(this);
            addHardButton.OnClickAsObservable().Subscribe(_ => shopNavigationBehaviour.NavigateTo(ProductType.Inapp)).AddTo(this);
            
            collectionButton.OnClickAsObservable().Subscribe(_ => collectionItem.Open()).AddTo(this);
            profileButton.OnClickAsObservable().Subscribe(_ => profileItem.Open()).AddTo(this);
            settingsButton.OnClickAsObservable().Subscribe(_ => settingsItem.Open()).AddTo(this);
            leaderboardButton.OnClickAsObservable().Subscribe(_ => leaderboardItem.Open()).AddTo(this);
            customizeButton.OnClickAsObservable().Subscribe(_ => customizeItem.Open()).AddTo(this);
            // Back goes through the override below, which may only clear slot information.
            backButton.OnClickAsObservable().Subscribe(_ => NavigateBack()).AddTo(this);

            friendButton.OnClickAsObservable().Subscribe(_ => friendsItem.Open()).AddTo(this);
            addFriendButton.OnClickAsObservable().Subscribe(_ => addFriendItem.Open()).AddTo(this);
            openTutorialButton.OnClickAsObservable().Subscribe(_ => tutorialNavigationBehaviour.Open()).AddTo(this);
        }

        private void UpdatedVisibleBackButton()
        {
            // DeepCurrentItem is the innermost open item; it decides whether the back button may
            // show at all.
            var current = DeepCurrentItem;
            if (current != null && current.HideBackButton)
            {
                backButtonObject.SetActive(false);   
            }
            else
            {
                // Otherwise the button is hidden only while the top-level current item is the
                // first menu view.
                backButtonObject.SetActive(!(CurrentItem is FirstMenuViewNavigationBehaviour));
            }
            if (initedNavigation)
            {
                // Every later tree change clicks, except when the skip-box-time popup is opening,
                // which stays silent.
                if (current == null || current.NavigationItem != NavigationItems.SkipBoxTimePopup)
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            }
                
            // The first call, whichever triggers it, sets this flag and plays no sound.
            initedNavigation = true;
        }

        private void OpenFirsView()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so the first view is found even
            // when it starts disabled; if none exists, nothing opens.
            var viewForClickToOpenAny = Resources.FindObjectsOfTypeAll<FirstMenuViewNavigationBehaviour>().FirstOrDefault();
            if (viewForClickToOpenAny != null)
            {
                viewForClickToOpenAny.Open();
            }
            // Called directly so the back button has the right state even if opening the view
            // raised no tree event.
            UpdatedVisibleBackButton();
        }

        public override void NavigateBack()
        {
            // While a slot's information is shown, Back only closes it, and the navigation tree
            // stays where it is.
            if (MainMenuBehaviour.Instance.SlotInformation != null)
            {
                MainMenuBehaviour.Instance.SlotInformation = null;
            }
            else
            {
                base.NavigateBack();
            }
        }

        public void NavigateToShopViaPopup(ProductType type, string popupTitle = null, string popupBody = null)
        {
            // For currency purchases, the dedicated popup decides; the title and body arguments
            // are not used in this branch.
            if (type == ProductType.Inapp || type == ProductType.Currency)
            {
                // Only a true answer from the popup leads to the shop; a false answer is filtered
                // out.
                NeedMoreCurrencyPopupBehaviour.GoToShop(type).Where(x => x).Subscribe(x =>
                {
                    shopNavigationBehaviour.NavigateTo(type);
                    MainMenuBehaviour.Instance.SlotInformation = null;
                }, ex => WxLogger.Err(ex));
            }
            else
            {
                RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu, popup =>
                {
                    // Null title or body falls back to the localized default texts.
                    popup.TitleText = popupTitle ?? @_.GetString("Go to shop?").ToUpper();
                    popup.BodyText = popupBody ?? @_.GetString("Do you want to go to shop");
                    popup.InitButtons(@_.GetString("Sure"), @_.GetString("No thanks").ToUpper());
                }, @_.GetString("Sure").ToUpper(), () =>
                {
                    shopNavigationBehaviour.NavigateTo(type);
                    // Clearing the slot information after navigating keeps a slot overlay from
                    // staying over the shop.
                    MainMenuBehaviour.Instance.SlotInformation = null;
                });
            }         
        }
    }
}

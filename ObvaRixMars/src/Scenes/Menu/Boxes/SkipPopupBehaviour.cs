using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// The menu's popup that skips a box's opening time (NavigationItems.SkipBoxTimePopup): it shows the price of
    /// opening the box now and opens it for hard currency, or leads to the shop when hard is short; a watched ad
    /// takes time off instead, after which the popup stays for the box while it is still unlocking.
    /// </summary>
    public class SkipPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private Text costText;

        [Header("Buttons")]
        [SerializeField]
        private Button openNowButton;

        [SerializeField]
        private Button skipTimeButton;

        [SerializeField]
        private Button[] closePopupButtons;

        private BoxDef box;
        private int cost;
        private IDisposable adWatcher;

        private void Awake()
        {
            openNowButton.OnClickAsObservable().Subscribe(_ => SkipByHard()).AddTo(this);
            skipTimeButton.OnClickAsObservable().Subscribe(_ => SkipViaAd()).AddTo(this);

            foreach (var button in closePopupButtons)
            {
                button.OnClickAsObservable().Subscribe(_ => Close()).AddTo(this);
            }
        }

        private void OnDestroy()
        {
            adWatcher.DisposeSafe();
        }

        public void Skip(BoxDef value)
        {
            box = value;
            Open();
            UpdatedCost();
        }

        private void UpdatedCost()
        {
            costText.text = string.Empty;
            MetaManager.Instance.GetCostForSkipTimeAsync(box)
                .Subscribe(x =>
                {
                    cost = x.Cost;
                    costText.text = Strings.GetFormatedNumber(x.Cost);
                }, ex => WxLogger.Err(ex));
        }

        private void SkipByHard()
        {
            if (MetaManager.Instance.MetaData.Hard < cost)
            {
                RootMenuNavigationBehaviour.Instance.NavigateToShopViaPopup(ProductType.Inapp);
                return;
            }

            MetaManager.Instance.SkipTimeByHardAsync(box).Subscribe(x => Close(), ex => WxLogger.Err(ex));
        }

        private void SkipViaAd()
        {
            // Drops any earlier listener so one ad result is handled by one subscription.
            adWatcher.DisposeSafe();
            adWatcher = UnityAdsBehaviour.Instance.ShowListener.Subscribe(AdWatched, ex => WxLogger.Err(ex));
            UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.FreeChest);
        }

        private void AdWatched(bool isFinished)
        {
            adWatcher.DisposeSafe();
            adWatcher = null;
            // Only a finished ad takes time off.
            if (!isFinished)
            {
                return;
            }

            MetaManager.Instance.SkipTimeViaAdAsync(box)
                .Subscribe(x =>
                {
                    box = MetaManager.Instance.MetaData.GetCurrentChest(box);
                    if (box == null || box.Status != BoxStatus.Processing)
                    {
                        Close();
                    }
                    else
                    {
                        UpdatedCost();
                    }
                }, ex => WxLogger.Err(ex));
        }
    }
}

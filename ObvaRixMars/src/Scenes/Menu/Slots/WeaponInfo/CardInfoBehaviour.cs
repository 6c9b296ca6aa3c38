/*
 * Shows the detail card for one blueprint: name, icon, level, card progress, upgrade cost,
 * resources and rarity colors. Stats are passed on to WeaponInfoStatsBehaviour. The blueprint
 * being shown is kept on MainMenuBehaviour, so other menu code sees the same selection. When the
 * base class reports a new card list, the selection is replaced with the matching entry by token
 * type. The upgrade button sends an upgrade request if enough soft currency is held, and otherwise
 * offers a popup that leads to the shop.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using static ObvaRix.Mars.Settings.Strings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo
{
    public class CardInfoBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BlueprintDef>>
    {
        [SerializeField] private RootMenuNavigationBehaviour navigationBehaviour;
        [SerializeField] private Text nameText;
        [SerializeField] private Image cardIconImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Slider progressSlider;
        [SerializeField] private Text progressText;
        [SerializeField] private Text softCountText;
        [SerializeField] private Color notEnoughSoftTextColor;
        [SerializeField] private Color SoftTextColor;
        [SerializeField] private Image progressBarFillImage;
        [SerializeField] private Text resourceOneText;
        [SerializeField] private Text resourceTwoText;
        [SerializeField] private GameObject upgrateButton;
        [SerializeField] private GameObject notEnoughCardsGameObject;
        [SerializeField] private WeaponInfoStatsBehaviour weaponInfoStats;
        [SerializeField] private Image topImage;
        [SerializeField] private Image leftImage;
        [SerializeField] private Button upgradeButton;
        [SerializeField] private Animator upgradeAnimator;
        [SerializeField] private GameObject unavailableButton;

        /// <summary>
        /// Reads and writes the shared selection on MainMenuBehaviour instead of a field, so
        /// CloseInfo and UpdatedPropertyValue change what the rest of the menu sees.
        /// </summary>
        private BlueprintDef currentInfoBlueprint
        {
            get => MainMenuBehaviour.Instance.SlotInformation;
            set => MainMenuBehaviour.Instance.SlotInformation = value;
        }

        private void Awake()
        {
            upgradeButton.OnClickAsObservable()
                .Subscribe(_ => UpdateCard())
                .AddTo(this);
        }

        private void Start()
        {
            Init(x => x.Cards, x => x.Cards);
            // The card is drawn once here from the shared selection. This code does not redraw it
            // when the list is refreshed later.
            SetCard(currentInfoBlueprint);
        }

        protected override void UpdatedPropertyValue(IEnumerable<BlueprintDef> value)
        {
            // Unavailable or missing selections are left as they are. For other selections, the
            // first card with the same token type takes their place. If no card matches,
            // FirstOrDefault returns null and the selection becomes empty.
            if (currentInfoBlueprint != null && !currentInfoBlueprint.IsUnavailable)
            {
                var blueprintDef = value.FirstOrDefault(x => x.Token.Type == currentInfoBlueprint.Token.Type);
                currentInfoBlueprint = blueprintDef;
            }
        }

        private void UpdateCard()
        {
            // The cost is compared with the soft currency held, and equal counts as enough. For
            // example, with a cost of 500, a balance of 500 sends the upgrade and a balance of 499
            // opens the shop popup.
            if (currentInfoBlueprint.CountSoftForNextLevel <= Data.Soft)
            {
                // Disabled until the request completes so a second tap can't send a duplicate
                // upgrade; it is re-enabled when the request completes or fails.
                upgradeButton.enabled = false;
                Manager.UpdateCardAsync(currentInfoBlueprint)
                    .DoOnTerminate(() => upgradeButton.enabled = true)
                    .Subscribe(
                        x => SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.UpgradeDraft),
                        ex => WxLogger.Err(ex)
                    );
                // The click sound plays right after the request starts. The upgrade sound plays
                // only when the request succeeds.
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            }
            else
            {
                navigationBehaviour.NavigateToShopViaPopup(ProductType.Currency, _.GetString("Go to shop?"),
                    _.GetString("Do you want to go to shop to buy Bucks?"));
            }
        }

        [UsedImplicitly]
        public void GoToByBox()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            var title = _.GetString("Go to shop?").ToUpper();
            var message = _.GetString("Do you want to go to shop to buy additional boxes?");
            navigationBehaviour.NavigateToShopViaPopup(ProductType.Chest, title, message);
        }

        [UsedImplicitly]
        public void CloseInfo()
        {
            // Clears the shared selection, so a later UpdatedPropertyValue leaves it null and does
            // not look it up again.
            currentInfoBlueprint = null;
        }

        public void SetCard(BlueprintDef blueprintInfo = null)
        {
            if (blueprintInfo != null)
            {
                weaponInfoStats.SetCard(blueprintInfo);
                levelText.text = string.Format(_.GetString("Level {0}"), blueprintInfo.Level).ToUpper();
                // SetAvalible always runs first. For an unavailable blueprint, SetUnavalible then
                // overrides the button and indicator states it just set.
                SetAvalible(blueprintInfo);

                if (blueprintInfo.IsUnavailable) { SetUnavalible(); }
                nameText.text = blueprintInfo.Token.Type.GetLocalizationName();
                cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetTokenInfoIcon(blueprintInfo.Token.Type);
                resourceOneText.text = blueprintInfo.Token.CountResource1.ToString();
                resourceTwoText.text = blueprintInfo.Token.CountResource2.ToString();

                int softInt = blueprintInfo.CountSoftForNextLevel;
                softCountText.text = softInt.GetFormatedNumber();
                // The cost turns the warning color only when it is strictly greater than the
                // balance, the same test UpdateCard uses to allow the upgrade.
                softCountText.color = softInt > Data.Soft ? notEnoughSoftTextColor : SoftTextColor;

                Color cardColor = MenuStylingBehaviour.Istance.GetCardColor(blueprintInfo.Token.Rarity);
                leftImage.color = cardColor;
                topImage.color = cardColor;
            }
            else
            {
                // With no blueprint only the name changes, and the other fields keep whatever the
                // previous card left in them.
                nameText.text = _.GetString("Slot empty").ToUpper();
            }
        }

        private void SetUnavalible()
        {
            unavailableButton.SetActive(true);
            upgradeAnimator.SetBool("IsUpgrade", false);
            upgrateButton.SetActive(false);
            notEnoughCardsGameObject.SetActive(false);
        }

        private void SetAvalible(BlueprintDef blueprintInfo)
        {
            unavailableButton.SetActive(false);
            var requiredForNextLevel = blueprintInfo.CountCardForNextLevel;
            // A required count of zero or less shows the localized max text instead of a count
            // such as 7 / 10.
            progressText.text = requiredForNextLevel <= 0
                ? _.GetString("Max").ToUpper()
                : $"{blueprintInfo.Count} / {requiredForNextLevel}";

            // The count is capped at the required amount, so the bar never passes full. For
            // example, 7 of 10 gives 0.7 and 12 of 10 gives 1.0. A required count of 0 is caught
            // first and gives 1, which avoids a division by zero.
            var currentAndNext = Mathf.Min(blueprintInfo.Count, requiredForNextLevel);
            var progress = requiredForNextLevel == 0 ? 1f : (float)currentAndNext / requiredForNextLevel;
            progressSlider.value = progress;
            progressBarFillImage.color = MenuStylingBehaviour.Istance.GetCardSliderColor(progressSlider.value);

            bool isMaxLvl = blueprintInfo.Level == blueprintInfo.MaxLevel;
            // When the required count is 0, this is true for any count that is not negative. The
            // not-enough indicator then stays hidden, and the upgrade button depends only on
            // whether the level has reached its maximum.
            bool isEnought = blueprintInfo.Count >= requiredForNextLevel;
            var isUpgrade = MenuStylingBehaviour.Istance.IsUpgrade(progressSlider.value);

            upgradeAnimator.SetBool("IsUpgrade", isUpgrade);
            // The button needs enough cards and a level below the maximum.
            upgrateButton.SetActive(isEnought && !isMaxLvl);
            notEnoughCardsGameObject.SetActive(!isEnought);
        }
    }
}

/*
 * Renders one blueprint card in the menu: name, icon, level, progress bar, resource counts, rarity
 * colors and a "new" marker. SetCard is the entry point. It assigns Blueprint, whose setter moves
 * the new-status subscription to the new card and raises CardChanged, then fills progress, texts
 * and colors in that order. The upgrade flag comes from the progress value and is stored in a
 * field, and the animator gets it whenever the object is active, including on Start and OnEnable.
 * Subclasses reach the level text through LevelText and can override SetCard.
 */
using System;
using UniRx;
using UniRx.Async;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class BaseCardBehaviour : MonoBehaviour
    {
        private const string UpgradeEffectAnimatorKey = "IsUpgrade";
        
        [Header("BaseCardBehaviour")]
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Image cardIconImage;
        
        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Slider progressSlider;

        [SerializeField]
        private Text progressText;

        [SerializeField]
        private Text resourceOneText;

        [SerializeField]
        private Text resourceTwoText;

        [SerializeField]
        private Text infoText;

        [SerializeField]
        private Text removeText;

        [SerializeField]
        private Text selectText;

        [SerializeField]
        private Text selectLayoutText;

        [SerializeField]
        private Image progressBarFillImage;

        [SerializeField]
        private Image topImage;

        [SerializeField]
        private Image leftImage;

        [SerializeField]
        private Image splashgradientImage;

        [SerializeField]
        private Image newImage;
        
        [SerializeField]
        private Animator upgradeAnimator;

        private BlueprintDef blueprintDef;
        /// <summary>
        /// Subscription to the current card's UpdatedNewStatus event; it is disposed and replaced
        /// each time Blueprint changes to another reference.
        /// </summary>
        private IDisposable eventSubscription;
        /// <summary>
        /// Last upgrade state computed by ShowProgeress, kept so Start and OnEnable can apply it
        /// after the object was inactive.
        /// </summary>
        private bool isUpgrade;

        /// <summary>
        /// Raised after each change of the Blueprint reference, including a change to null; not
        /// raised when the same card is set again.
        /// </summary>
        public event Action<BaseCardBehaviour> CardChanged;

        public BlueprintDef Blueprint
        {
            get { return blueprintDef; }
            private set
            {
                // Setting the same reference returns early, so SetCard on an unchanged card
                // neither resubscribes nor raises CardChanged.
                if (ReferenceEquals(blueprintDef, value)) return;
                blueprintDef = value;

                eventSubscription?.Dispose();

                if (blueprintDef != null)
                {
                    // The add and remove lambdas capture this local, so disposing later
                    // unsubscribes from the card that was subscribed rather than whatever
                    // blueprintDef holds by then.
                    var localCard = blueprintDef;
                    // AddTo(this) also disposes the subscription when this component's object is
                    // destroyed.
                    eventSubscription = Observable.FromEvent(x => localCard.UpdatedNewStatus += x, x => localCard.UpdatedNewStatus -= x).Subscribe(x => UpdateVisibleNewLabel()).AddTo(this);
                }
                
                CardChanged?.Invoke(this);
            }
        }

        protected Text LevelText => levelText;
        
        private void Start()
        {
            if (null != removeText)
            {
                removeText.text = @_.GetString("Remove").ToUpper();
            }

            if (null != selectText)
            {
                selectText.text = @_.GetString("Select").ToUpper();
            }

            if (null != selectLayoutText)
            {
                selectLayoutText.text = @_.GetString("Selected").ToUpper();
            }
            
            // SetCard may already have set isUpgrade before Start runs, so the animator receives
            // it here.
            upgradeAnimator.SetBool(UpgradeEffectAnimatorKey, isUpgrade);
        }

        private void OnEnable()
        {
            // ShowProgeress skips the animator while the object is inactive, so the stored flag is
            // applied again on each enable.
            upgradeAnimator.SetBool(UpgradeEffectAnimatorKey, isUpgrade);
        }

        /// <summary>
        /// For subclasses: shows the soft currency icon and name instead of a blueprint's.
        /// </summary>
        protected void ShowSoftCard()
        {
            cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetSoftIcon();
            nameText.text = @_.GetString("Bucks");
        }

        protected void SetColor(Color color)
        {
            leftImage.color = color;
            topImage.color = color;
            // The splash gradient is optional; left and top images must be assigned.
            if(splashgradientImage != null) splashgradientImage.color = color;
        }

        public virtual void SetCard(BlueprintDef blueprintInfo = null)
        {
            Blueprint = blueprintInfo;
            
            if (blueprintInfo != null)
            {
                ShowProgeress(blueprintInfo);

                UpdatedTexts(blueprintInfo);

                UpdateColor(blueprintInfo);
            }
            else
            {
                // For an empty slot only the name changes; progress, level, resources, icon and
                // colors keep whatever the previous card set.
                nameText.text = @_.GetString("Empty slot").ToUpper();
            }

            // Also runs for null, which hides the new marker.
            UpdateVisibleNewLabel();
        }

        /// <summary>
        /// Fills progress text and slider. Example: Count 7 of 10 gives "7 / 10" and value 0.7;
        /// Count 12 of 10 is capped to 1.0; a required count of 0 shows "MAX" and a full bar.
        /// </summary>
        private void ShowProgeress(BlueprintDef blueprintInfo)
        {
            var maxCardOfNextLevel = blueprintInfo.CountCardForNextLevel;

            progressText.text = maxCardOfNextLevel <= 0
                ? @_.GetString("Max").ToUpper()
                : $"{blueprintInfo.Count} / {maxCardOfNextLevel}";

            if (maxCardOfNextLevel != 0)
            {
                progressSlider.value = Mathf.Min(blueprintInfo.Count, maxCardOfNextLevel) / (float)maxCardOfNextLevel;
            }
            else
            {
                progressSlider.value = 1;
            }

            // Bar color and upgrade flag both come from the normalized slider value, so they must
            // be computed after it is set.
            progressBarFillImage.color = MenuStylingBehaviour.Istance.GetCardSliderColor(progressSlider.value);
            isUpgrade = MenuStylingBehaviour.Istance.IsUpgrade(progressSlider.value);

            // The animator is only touched while active; otherwise OnEnable applies isUpgrade
            // later.
            if (gameObject.activeSelf)
            {
                upgradeAnimator.SetBool(UpgradeEffectAnimatorKey, isUpgrade);
            }

            // SetCard calls UpdatedTexts after this, which replaces this name with the token's
            // localized name.
            nameText.text = @_.GetString("Bucks").ToUpper();
        }

        private void UpdateColor(BlueprintDef blueprint)
        {
            var color = MenuStylingBehaviour.Istance.GetCardColor(blueprint.Token.Rarity);
            SetColor(color);
        }

        private void UpdatedTexts(BlueprintDef blueprint)
        {
            levelText.text = string.Format(@_.GetString("Level {0}"), blueprint.Level).ToUpper();
            nameText.text = blueprint.Token.Type.GetLocalizationName();
            cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetTokenIcon(blueprint.Token.Type);
            resourceOneText.text = blueprint.Token.CountResource1.ToString();
            resourceTwoText.text = blueprint.Token.CountResource2.ToString();

            if (infoText != null)
            {
                // "UPGRADE" shows once Count reaches the required count, e.g. 10 of 10; a required
                // count of 0 always shows "INFO".
                infoText.text = blueprint.CountCardForNextLevel <= blueprint.Count &&
                                blueprint.CountCardForNextLevel != 0
                    ? @_.GetString("Upgrade").ToUpper()
                    : @_.GetString("Info").ToUpper();
            }
        }

        private void UpdateVisibleNewLabel()
        {
            // The marker is optional and is shown only for a non-null card flagged IsNew; the
            // UpdatedNewStatus subscription also calls this.
            if(newImage != null) newImage.gameObject.SetActive(Blueprint != null && Blueprint.IsNew);
        }
    }
}

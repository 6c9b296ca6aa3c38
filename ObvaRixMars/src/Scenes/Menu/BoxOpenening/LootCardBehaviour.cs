/*
 * Animates a single loot card that steps through the items of an opened box. UpdatedItem fires a
 * Hide trigger and starts a 150 ms UniRx timer. When the timer fires, ChangeValueOnEndAnimation
 * puts the new item's views, texts and colors in place and fires Show. The first item skips the
 * hide and is applied at once. The pending timer is kept in animateObserver, which IsAnimating
 * reports and which is disposed on disable or when another item arrives. ShowAllCards hides this
 * card and hands off to BoxOpenedBehaviour.RenderAllCards with the same delay.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.BoxOpenening;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Util;
using Observable = UniRx.Observable;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
    public class LootCardBehaviour : BaseCardBehaviour
    {
        /// <summary>
        /// Delay between firing Hide and applying the next item; it is also passed to
        /// RenderAllCards so both wait the same 150 ms.
        /// </summary>
        private static readonly TimeSpan HideAnimationTime = new TimeSpan(0, 0, 0, 0, 150);

        private const string AnimateHideTrigerName = "Hide";

        private const string AnimateShowTrigerName = "Show";

        private const string AnimateShowInfoTrigerName = "Info";

        private IDisposable animateObserver;

        [Header("LootCardBehaviour")]
        [SerializeField]
        private BoxOpenedBehaviour boxOpenedBehaviour;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameObject[] viewsForCard;

        [SerializeField]
        private Text bottomText;

        [SerializeField]
        private Text counText;

        /// <summary>
        /// True while animateObserver holds a subscription; the timer callback clears the field
        /// after it has applied the item.
        /// </summary>
        public bool IsAnimating
        {
            get { return animateObserver != null; }
        }
     
        [UsedImplicitly]
        private void OnDisable()
        {
            // Disposing stops a pending hide timer so ChangeValueOnEndAnimation does not run on a
            // disabled card.
            animateObserver.DisposeSafe();
        }

        /// <summary>
        /// Card items show the card views, blueprint sprite, rarity-colored label and level, and
        /// set the Info bool true. Any other loot type shows the soft card with the soft slot color
        /// and an empty label, and sets Info false. Both branches write the count as "x" plus
        /// Count, e.g. 3 gives "x3".
        /// </summary>
        private void ChangeValueOnEndAnimation(LootItem value)
        {
            UpdatedVisibleViewsForType(value.LootType);

            if (value.LootType == LootItemType.Card)
            {
                SetCard(value.Blueprint);
                
                counText.text = string.Format("x{0}", value.Count);
                var rarity = value.Blueprint.Token.Rarity;
                var color = MenuStylingBehaviour.Istance.GetCardColor(rarity, 1f);
                bottomText.color = color;
                bottomText.text = GetBottomText(rarity).ToUpper();
                // The localized format string is fetched first, then filled with the blueprint
                // level and uppercased.
                LevelText.text = string.Format(@_.GetString("Level {0}"), value.Blueprint.Level).ToUpper();

                animator.SetBool(AnimateShowInfoTrigerName, true);
            }
            else
            {
                ShowSoftCard();
                var color = MenuStylingBehaviour.Istance.GetSoftSlotColor();
                SetColor(color);
                bottomText.text = string.Empty;
                bottomText.color = color;
                counText.text = string.Format("x{0}", value.Count);
                animator.SetBool(AnimateShowInfoTrigerName, false);
            }

            animateObserver.DisposeSafe();
            // Show is fired only after every view for the new item has been set.
            animator.SetTrigger(AnimateShowTrigerName);
        }

        /// <summary>
        /// Cards switch every object in viewsForCard on; every other loot type switches them off.
        /// </summary>
        private void UpdatedVisibleViewsForType(LootItemType type)
        {
            var isCard = type == LootItemType.Card;
            foreach (var item in viewsForCard)
            {
                item.SetActive(isCard);
            }
        }

        /// <summary>
        /// Rarities other than Common, Uncommon and Rare fall back to the Common label set before
        /// the switch.
        /// </summary>
        private static string GetBottomText(RarityToken rarityToken)
        {
            var result = @_.GetString("Common Weapon");
            switch (rarityToken)
            {
                case RarityToken.Common:
                    result = @_.GetString("Common Weapon");
                    break;
                case RarityToken.Uncommon:
                    result = @_.GetString("Uncommon Weapon");
                    break;
                case RarityToken.Rare:
                    result = @_.GetString("Rare Weapon");
                    break;
            }

            return result;
        }

        public void UpdatedItem(LootItem value, bool isFirstItem = false)
        {
            // Any pending timer is disposed first, so an earlier hide cannot apply its item after
            // this one.
            animateObserver.DisposeSafe();
            if (!isFirstItem)
            {
                animator.SetTrigger(AnimateHideTrigerName);
                // The callback applies the captured value and then clears animateObserver, so
                // IsAnimating turns false once the swap is done.
                var localValue = value;
                animateObserver = Observable.Timer(HideAnimationTime).Subscribe(x =>
                {
                    ChangeValueOnEndAnimation(localValue);
                    animateObserver.DisposeSafe();
                    animateObserver = null;
                });
            }
            else
            {
                ChangeValueOnEndAnimation(value);
            }

        }

        /// <summary>
        /// Hides this card and lets BoxOpenedBehaviour render the full set after the hide delay.
        /// </summary>
        public void ShowAllCards()
        {
            animator.SetTrigger(AnimateHideTrigerName);
            boxOpenedBehaviour.RenderAllCards(HideAnimationTime);
        }
    }
}

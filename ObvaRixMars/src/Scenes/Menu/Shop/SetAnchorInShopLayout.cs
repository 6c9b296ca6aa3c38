/*
 * Keeps a horizontally scrolling shop strip and its row of category tabs in step. Tab clicks,
 * wired in Awake, record a target product type. Each Update first highlights the tab whose section
 * is most visible in the viewport. Unless the primary mouse button is held, it then eases the
 * strip's anchored position toward the section holding the target type; holding the button cancels
 * that pending scroll. Sections are matched to tabs by index, so the order of active children must
 * follow the order of active tab buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Shop
{
    public class SetAnchorInShopLayout : MonoBehaviour
    {
        [SerializeField]
        private ShopRadioButtonBehaviour[] supShopButtons;

        [SerializeField]
        private RectTransform viewPort;
        
        /// <summary>
        /// Skips null and inactive buttons and builds a new array on every access; ChangeAnchor
        /// indexes this array in step with ChildList.
        /// </summary>
        private ShopRadioButtonBehaviour[] ActiveSupShopButtons => supShopButtons
            .Where(x => null != x && x.gameObject.activeSelf)
            .ToArray();

        private RectTransform rectTransform;

        private HorizontalLayoutGroup horizontalLayoutGroup;
        
        /// <summary>
        /// None means no scroll is pending. SetAnchor sets it, and it is cleared when the scroll
        /// arrives or the mouse button is pressed.
        /// </summary>
        private ProductType nextType = ProductType.None;

        /// <summary>
        /// Lerp factor per second: each frame covers deltaTime times 5 of the remaining distance,
        /// so at 60 fps that is about 8%.
        /// </summary>
        private const float Speed = 5f;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();
            foreach (var buttons in supShopButtons)
            {
                // Copied into a local so each click subscription captures its own button's type.
                var filterType = buttons.ProductType;
                var button = buttons.gameObject.GetComponent<Button>();
                // AddTo(this) ties each subscription's lifetime to this component.
                button.onClick.AsObservable()
                    .Subscribe(_ =>
                        {
                            SetAnchor(filterType);
                            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu,
                                                                         Sound.ButtonClick);
                        })
                    .AddTo(this);
            }
        }

        private List<(ProductType[] Types, RectTransform RectTransform)> ChildList
        {
            get
            {
                horizontalLayoutGroup.enabled = false;
                var res = new List<(ProductType[], RectTransform)>();
                // Children are read in sibling order, and inactive ones are skipped, giving the
                // same order the tabs are matched against.
                foreach (RectTransform child in transform)
                {
                    if (!child.gameObject.activeSelf)
                    {
                        continue;
                    }

                    // A child with a SubShopBehaviour contributes its configured types, and one
                    // with ShopOffersBehaviour maps to Actions. A child with neither is left out,
                    // which shifts every later index relative to the tabs.
                    var shopBehaviour = child.GetComponentInChildren<SubShopBehaviour>();
                    var rect = child.GetComponent<RectTransform>();
                    if (null != shopBehaviour)
                    {
                        res.Add((shopBehaviour.Types, rect));
                    }
                    else
                    {

                        var offerBehaviour = child.GetComponentInChildren<ShopOffersBehaviour>();
                        if (offerBehaviour != null)
                        {
                            res.Add((new[] { ProductType.Actions }, rect));
                        }
                    }
                }

                horizontalLayoutGroup.enabled = true;
                return res;
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            ChangeAnchor();
            if (Input.GetMouseButton(0))
            {
                // Pressing drops any pending target, so a manual drag is not fought by the easing.
                nextType = ProductType.None;
            }
            else
            {
                UpdatedScroling();
            }
        }

        private void UpdatedScroling()
        {
            if (nextType != ProductType.None)
            {
                // Takes the first active section whose types include the target.
                var id = ChildList.FirstOrDefault(x => x.Types.Contains(nextType));
                // How far the content can move left: content width minus viewport width minus half
                // the spacing. For example, 2000 − 800 − 10 = 1190 with a spacing of 20.
                var maxX = rectTransform.rect.width - viewPort.rect.width - horizontalLayoutGroup.spacing / 2f;
                // Puts the section's left edge one spacing inside the viewport. A section at x =
                // 900 with spacing 20 gives −880.
                var nextX = -id.RectTransform.anchoredPosition.x + horizontalLayoutGroup.spacing;
                // Clamped to [−maxX, 0]. With maxX 1190, −880 is kept, while a section at 1500
                // gives −1480, which is clamped to −1190.
                nextX = Math.Min(Math.Max(-maxX, nextX), 0.0f);
                var oldPos = rectTransform.anchoredPosition;
                var newPos = Vector2.Lerp(oldPos, new Vector2(nextX, 0f), Time.deltaTime * Speed);
                // Once the eased step lands within the 0.05 tolerance, the position snaps to the
                // exact target and the target is cleared, which ends the scroll.
                if (!newPos.IsEqual(oldPos, 0.05f))
                {
                    rectTransform.anchoredPosition = newPos;
                }
                else
                {
                    rectTransform.anchoredPosition = new Vector2(nextX, 0f);
                    nextType = ProductType.None;
                }
            }
        }

        private void ChangeAnchor()
        {
            var list = ChildList;
            // Sorts by visible fraction, highest first. OrderByDescending is stable, so ties go to
            // the earlier section.
            var nearest = list.OrderByDescending(x => GetPercentVisible(x.RectTransform.anchoredPosition.x,
                                                                        x.RectTransform.rect.width)).FirstOrDefault();
            // IndexOf returns -1 when no section is active, and such an index selects no tab.
            var index = list.IndexOf(nearest);

            var activeButtons = ActiveSupShopButtons;
            if (index < 0 || index >= activeButtons.Length)
            {
                return;
            }

            // Selecting highlights this tab and resets every other registered radio button.
            activeButtons[index].Selected();
        }

        public void SetAnchor(ProductType type)
        {
            nextType = type;
        }

        private float GetPercentVisible(float leftX, float width)
        {
            // Content scrolls left by getting a negative anchored x, so negating it gives the
            // viewport's left edge in content coordinates.
            var leftView = -rectTransform.anchoredPosition.x;
            var widthView = viewPort.rect.width;
            var rightView = leftView + widthView;
            var rightRect = leftX + width;

            // Visible width is the section width minus the part clipped on the left and the part
            // clipped on the right, floored at zero. With the view at 0..800 and a section at 700
            // of width 300, 200 is clipped on the right, giving 100/300 ≈ 0.33.
            var delta = Mathf.Max(0f,
                                  width - Mathf.Max(0f, leftView - leftX) - Mathf.Max(0f, rightRect - rightView));
            var pp = delta / width;
            return pp;
        }
    }
}

/*
 * Displays a vertical list by binding pooled views to only the rows inside the viewport. Content
 * height is derived from the item count, a fixed row height and spacing. Each scroll event or
 * collection change recomputes the visible index range, hides views whose rows left it and places
 * free or newly created views at the rows that entered it. A pinned item is mirrored in a top or
 * bottom pin view while its row lies above or below the visible range. ScrollToUpdate fires once
 * each time the list is scrolled past its last full viewport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Scroll
{
    public class BaseScrollContentBehaviour<TData, TView> : MonoBehaviour where TView : MonoBehaviour, IScrollCell<TData>
    {
        /// <summary>
        /// Pairs a pooled view with the item index it shows; an Index of -1 marks the view as
        /// hidden and free for reuse.
        /// </summary>
        private class RecyclingView
        {
            public readonly TView View;
            public int Index { get; set; }
            public RecyclingView(TView view)
            {
                View = view;
                Index = -1;
            }
           
        }
        [SerializeField] private GameObject itemPrefab;
        [SerializeField] private TView topPin;
        [SerializeField] private TView bottomPin;
        [SerializeField] private RectTransform content;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private float spacing;
        /// <summary>
        /// Measured once in Awake from the first pooled view; every row is assumed to share this
        /// height.
        /// </summary>
        private float heightOfItem;
        /// <summary>
        /// Holds the last visible range; -1 makes the next RecyclingItemsViews call do a full pass
        /// instead of returning early.
        /// </summary>
        private int previusFirstIndex = -1;
        private int previusLastIndex = -1;
        private readonly List<RecyclingView> recyclingViews = new List<RecyclingView>();
        private TData[] items;
        private TData pinnedItem;
        private readonly Subject<Unit> scrollToUpdateSubject = new Subject<Unit>();
        private bool previusScrollToUpdate;
        /// <summary>
        /// Written only through CountItems, so every change triggers a full rebuild.
        /// </summary>
        private uint countItems;
			
        public TData[] Items
        {
            get { return items; }
            set
            {
                // Any assignment, even of the same array, hides the pins and rebuilds the list;
                // null gives a count of 0.
                items = value;
                HideAllPinned();
                CountItems = (uint)(items != null ? items.Length : 0);
            }
        }

        public IObservable<Unit> ScrollToUpdate
        {
            get { return scrollToUpdateSubject; }
        }

        public TData PinnedItem
        {
            get { return pinnedItem; }
            set
            {
                // Both pin views receive the item; which one is shown is decided by
                // UpdatedVisiblePinnedItems on the next scroll or rebuild.
                pinnedItem = value;
                UpdatedPinedItem(pinnedItem);
            }
        }

        private RectTransform ScrollRectTransform
        {
            get { return (RectTransform) scrollRect.transform;}
        }

        private float ViewPortHeight
        {
            // The smaller of the content height and the scroll rect height, so a list shorter than
            // the rect counts only its own height as visible.
            get { return content.sizeDelta.y < ScrollRectTransform.rect.height ? content.sizeDelta.y : ScrollRectTransform.rect.height; }
        }
        private uint CountItems
        {
            get { return countItems; }
            set
            {
                countItems = value;
                UpdatedCollection();
            }
        }
        private bool PreviusScrollToUpdate
        {
            get { return previusScrollToUpdate; }
            set
            {
                // Fires only when the value changes from false to true, so staying past the end
                // while scrolling raises one event until the user scrolls back.
                if (!previusScrollToUpdate & value)
                {
                    WxLogger.Info("scroll to update");
                    scrollToUpdateSubject.OnNext(Unit.Default);
                }
                previusScrollToUpdate = value;
            }
        }

        private void Awake()
        {
            // This view is made only to measure row height; it stays in the pool hidden with Index
            // -1 and is the first one reused.
            var recyclingView = CreateRecyclingView();
            recyclingView.View.gameObject.SetActive(false);
            heightOfItem = recyclingView.View.RectTransform.sizeDelta.y;
            scrollRect.OnValueChangedAsObservable().Subscribe(x => UpdatedScroll()).AddTo(this);
            HideAllPinned();
        }

        public void ScrollToPinnedItem()
        {
            // With 10 items, height 100 and spacing 10 this gives 10*100 + 9*10 = 1090.
            var itemsHeight = CountItems * heightOfItem + (CountItems > 0 ? CountItems - 1 : 0) * spacing;
            // Scrolls only when the content is taller than the viewport.
            if (content.sizeDelta.y > ViewPortHeight)
            {
                var indexOfPinnedItem = Array.IndexOf(Items, PinnedItem);
                // This is the bottom edge of the pinned row: index 3 gives 4*100 + 3*10 = 430.
                var pinedItemPosition = (indexOfPinnedItem + 1) * heightOfItem + indexOfPinnedItem * spacing;
                // Centres that edge in the viewport and clamps the result to [0, itemsHeight -
                // viewport]; with a 400 viewport, 430 - 200 = 230 lies within [0, 690] and is
                // used.
                var result = Mathf.Min(Mathf.Max(0f, pinedItemPosition - ViewPortHeight / 2f), itemsHeight - ViewPortHeight);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, result);
            }
        }

        private void UpdatedCollection()
        {
            // Resets the range and frees every view, because the item at each index may have
            // changed.
            previusFirstIndex = -1;
            previusLastIndex = -1;
            InvalidateAllRecyclingViews(recyclingViews);
            var itemsHeight = CountItems * heightOfItem + (CountItems > 0 ? CountItems - 1 : 0) * spacing;
            // When the list has shrunk so far that the offset lies more than a viewport beyond the
            // new end, the offset moves back to show the last viewport of content.
            if (itemsHeight < content.anchoredPosition.y - ViewPortHeight)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, itemsHeight - ViewPortHeight);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, itemsHeight);
            RecyclingItemsViews();
        }

        private void UpdatedScroll()
        {
            // True once the offset passes height minus viewport, which feeds the rising-edge event
            // above.
            PreviusScrollToUpdate = content.anchoredPosition.y > content.sizeDelta.y - ViewPortHeight;
            RecyclingItemsViews();
        }


        private void RecyclingItemsViews()
        {
            // With height 100, spacing 10, offset 250 and viewport 400: first = floor(250/110) = 2
            // and last = ceil(650/110 = 5.9) = 6 when there are at least 7 items. With no items,
            // countItems - 1 wraps around as a uint and no longer caps the range, and the Items
            // length check in the loop below prevents any binding.
            var firstVisibleIndex =
                Mathf.FloorToInt(Mathf.Max(0f, content.anchoredPosition.y) / (heightOfItem + spacing));
            var lastVisibleIndex =
                Mathf.CeilToInt(Mathf.Min(countItems - 1, (Mathf.Max(0f, content.anchoredPosition.y) + ViewPortHeight) / (heightOfItem + spacing)));
            // Runs before the early return because pin visibility depends on the exact offset and
            // not only on the range.
            UpdatedVisiblePinnedItems(firstVisibleIndex, lastVisibleIndex);
            if(firstVisibleIndex == previusFirstIndex && lastVisibleIndex == previusLastIndex) return;
            previusFirstIndex = firstVisibleIndex;
            previusLastIndex = lastVisibleIndex;
			
            // Rows that left the range are freed first, so GetRecyclingView can reuse their views
            // for rows that entered it.
            var needInvalidRecycling = recyclingViews
                .Where(x => x.Index != -1 && (x.Index < firstVisibleIndex || x.Index > lastVisibleIndex));
            InvalidateAllRecyclingViews(needInvalidRecycling);
			
            // ToArray snapshots the views still in range before the loop assigns new indices; a
            // lazy query would see those changes.
            var needUpdatedRecycling = recyclingViews
                .Where(x => x.Index != -1 && x.Index >= firstVisibleIndex && x.Index <= lastVisibleIndex).ToArray();
            for (var i = firstVisibleIndex; i <= lastVisibleIndex; i++)
            {
                // Rows that already have a view keep it without rebinding; only uncovered rows get
                // a view.
                if (Items != null && i < Items.Length && needUpdatedRecycling.All(x => x.Index != i))
                {
                    var recyclingView = GetRecyclingView();
                    recyclingView.Index = i;
                    recyclingView.View.RectTransform.anchoredPosition = new Vector2(recyclingView.View.RectTransform.anchoredPosition.x, GetPosition(recyclingView.Index));
                    recyclingView.View.gameObject.SetActive(true);
                    recyclingView.View.UpdateValue(Items[recyclingView.Index]);
                }
            }
        }

        private float GetPosition(int index)
        {
            // Rows extend downward from the top of the content: index 3 with height 100 and
            // spacing 10 sits at -330.
            return -index  * (heightOfItem + spacing);
        }

        private void InvalidateAllRecyclingViews(IEnumerable<RecyclingView> views)
        {
            foreach (var recyclingView in views)
            {
                recyclingView.Index = -1;
                recyclingView.View.gameObject.SetActive(false);
            }
        }

        private RecyclingView GetRecyclingView()
        {
            // Reuses the first free view and creates a new one only when every view is busy, so
            // the pool grows to the largest number of rows shown at once.
            var invalidRecyclingView = recyclingViews.FirstOrDefault(x => x.Index == -1);
            return invalidRecyclingView ?? CreateRecyclingView();
        }

        private RecyclingView CreateRecyclingView()
        {
            // Passing false keeps the prefab's local layout under content instead of its world
            // position.
            var itemGameObject = Instantiate(itemPrefab, content, false);
            var recyclingView = new RecyclingView(itemGameObject.GetComponent<TView>());
            recyclingViews.Add(recyclingView);
            return recyclingView;
        }
        private void UpdatedVisiblePinnedItems(int firstVisibleIndex, int lastVisibleIndex)
        {
            // Pinning needs both pin views assigned and the item present in Items; otherwise both
            // pins stay hidden.
            if (PinnedItem == null || Items == null || topPin == null || bottomPin == null)
            {
                HideAllPinned();
                return;
            }
            var pinnedIndex = Array.IndexOf(Items, PinnedItem);
            if (pinnedIndex == -1)
            {
                HideAllPinned();
                return;
            }
            if (firstVisibleIndex >= pinnedIndex)
            {
                // A row at or above the first visible row gets the top pin, shown only while the
                // offset is not negative.
                topPin.gameObject.SetActive(content.anchoredPosition.y >= 0);
                bottomPin.gameObject.SetActive(false);
            }
            else if(lastVisibleIndex - 1 <= pinnedIndex)
            {
                // A row at or below lastVisibleIndex - 1 gets the bottom pin. For example, with
                // rows 2 to 6 visible, pinned row 5 shows the bottom pin, which stays visible only
                // until the end of the list is passed.
                topPin.gameObject.SetActive(false);
                bottomPin.gameObject.SetActive(content.anchoredPosition.y <= content.sizeDelta.y - ViewPortHeight);
            }
            else
            {
                // A pinned row well inside the visible range needs no pin.
                HideAllPinned();
            }
        }

        private void HideAllPinned()
        {
            // Skips the pins entirely if either one is unassigned.
            if (topPin != null && bottomPin != null)
            {
                topPin.gameObject.SetActive(false);
                bottomPin.gameObject.SetActive(false);
            }
        }

        private void UpdatedPinedItem(TData localItem)
        {
            // A null item leaves both pins showing their previous value; their visibility is
            // handled separately.
            if (localItem != null && topPin != null && bottomPin != null)
            {
                topPin.UpdateValue(localItem);
                bottomPin.UpdateValue(localItem);
            }
        }
    }
}

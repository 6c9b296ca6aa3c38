/*
 * Shows a long leaderboard by placing only as many row views as the viewport needs. Content height
 * is computed from the item count, and each scroll maps the offset to a range of visible indices.
 * Rows leaving that range return to a pool, where Index -1 marks them free. A pinned player gets a
 * copy fixed to the top or bottom edge while their own row is out of view. ScrollToUpdate fires
 * once each time the list is scrolled past its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard.Scroll
{
	public class ScrollContentBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Pairs a pooled row view with the item index it shows; -1 means free and hidden.
		/// </summary>
		private class RecyclingView
		{
			public readonly PlayerItemBehaviour View;

			public int Index { get; set; }

			public RecyclingView(PlayerItemBehaviour view)
			{
				View = view;
				Index = -1;
			}
		}

		[SerializeField] private GameObject itemPrefab;
		[SerializeField] private PlayerItemBehaviour topPin;
		[SerializeField] private PlayerItemBehaviour bottomPin;
		[SerializeField] private RectTransform content;
		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private float spacing;

		private int previusFirstIndex = -1;
		private int previusLastIndex = -1;
		private float heightOfItem;
		private bool previusScrollToUpdate;

		private uint countItems;
		private LeaderboardPlayerDef[] items;
		private LeaderboardPlayerDef pinnedItem;

		private readonly List<RecyclingView> recyclingViews = new List<RecyclingView>();
		private readonly Subject<Unit> scrollToUpdateSubject = new Subject<Unit>();

		public LeaderboardPlayerDef[] Items
		{
			get => items;
			set
			{
				items = value;
				HideAllPinned();
				CountItems = (uint)(items != null ? items.Length : 0);
			}
		}

		public IObservable<Unit> ScrollToUpdate => scrollToUpdateSubject;

		public LeaderboardPlayerDef PinnedItem
		{
			get => pinnedItem;
			set
			{
				pinnedItem = value;
				UpdatedPinedItem(pinnedItem);
			}
		}

		private RectTransform ScrollRectTransform => (RectTransform) scrollRect.transform;

		/// <summary>
		/// The smaller of content height and scroll-rect height, so a list shorter than the
		/// viewport counts only its own height.
		/// </summary>
		private float ViewPortHeight => content.sizeDelta.y < ScrollRectTransform.rect.height
			? content.sizeDelta.y
			: ScrollRectTransform.rect.height;

		private uint CountItems
		{
			get => countItems;
			set
			{
				countItems = value;
				UpdatedCollection();
			}
		}

		private bool PreviusScrollToUpdate
		{
			get => previusScrollToUpdate;
			set
			{
				// Emits only on a false-to-true change, so staying past the end while scrolling
				// does not repeat the event.
				if (!previusScrollToUpdate && value)
				{
					WxLogger.Info("scroll to update");
					scrollToUpdateSubject.OnNext(Unit.Default);
				}

				previusScrollToUpdate = value;
			}
		}

		private void Awake()
		{
			// One row is created and hidden just to measure the item height; it stays in the pool
			// with Index -1 and gets reused.
			var recyclingView = CreateRecyclingView();
			recyclingView.View.gameObject.SetActive(false);
			heightOfItem = recyclingView.View.RectTransform.sizeDelta.y;
			scrollRect.OnValueChangedAsObservable()
				.Subscribe(x => UpdatedScroll())
				.AddTo(this);

			HideAllPinned();
		}

		public void ScrollToPinnedItem()
		{
			var sizeOfContains = CountItems * heightOfItem + (CountItems > 0 ? CountItems - 1 : 0) * spacing;
			if (content.sizeDelta.y > ViewPortHeight)
			{
				var middleIndexOfPinned = Array.FindIndex(Items, x => x != null && x.PlayerId.Equals(PinnedItem.PlayerId));
				// Bottom edge of the pinned row; with heightOfItem 50 and spacing 10, index 3
				// gives 4*50+3*10 = 230.
				var positionOfMiddleItem = (middleIndexOfPinned + 1) * heightOfItem + middleIndexOfPinned * spacing;
				// Centres that edge, then clamps to the scroll range: with a 200 viewport and 5
				// items (size 290), 230-100 = 130 is clamped to 290-200 = 90.
				var position = Mathf.Min(Mathf.Max(0, positionOfMiddleItem - ViewPortHeight / 2), sizeOfContains - ViewPortHeight);
				content.anchoredPosition = new Vector2(content.anchoredPosition.x, position);
			}
		}

		private void UpdatedCollection()
		{
			// Resetting the cached range forces RecyclingItemsViews to redraw even if the visible
			// range is unchanged.
			previusFirstIndex = -1;
			previusLastIndex = -1;
			InvalidateAllRecyclingViews(recyclingViews);
			var sizeOfContains = CountItems * heightOfItem + (CountItems > 0 ? CountItems - 1 : 0) * spacing;
			// If the offset lies more than a viewport beyond the new end, it is pulled back to the
			// last page.
			if (sizeOfContains < content.anchoredPosition.y - ViewPortHeight)
			{
				content.anchoredPosition = new Vector2(content.anchoredPosition.x,
					sizeOfContains - ViewPortHeight);
			}

			content.sizeDelta = new Vector2(content.sizeDelta.x, sizeOfContains);

			RecyclingItemsViews();
		}

		private void UpdatedScroll()
		{
			PreviusScrollToUpdate = content.anchoredPosition.y > (content.sizeDelta.y - ViewPortHeight);

			RecyclingItemsViews();
		}

		private void RecyclingItemsViews()
		{
			// Rows are heightOfItem + spacing apart: with 50 and 10, offset 130, viewport 200 and
			// 5 items, first = floor(130/60) = 2 and last = ceil(min(4, 330/60)) = 4.
			var firstVisibleIndex = Mathf.FloorToInt(Mathf.Max(0, content.anchoredPosition.y / (heightOfItem + spacing)));
			var lastVisibleIndex = Mathf.CeilToInt(Mathf.Min(countItems - 1,
				(content.anchoredPosition.y + ViewPortHeight) / (heightOfItem + spacing)));
			// Pins are refreshed on every scroll, but rows are reassigned only when the visible
			// range changes.
			UpdatedVisiblePinnedItems(firstVisibleIndex, lastVisibleIndex);
			if (firstVisibleIndex != previusFirstIndex || lastVisibleIndex != previusLastIndex)
			{
				previusFirstIndex = firstVisibleIndex;
				previusLastIndex = lastVisibleIndex;

				var inVisibleViews =
					recyclingViews.Where(x => x.Index != -1 && (x.Index < firstVisibleIndex || x.Index > lastVisibleIndex));
				InvalidateAllRecyclingViews(inVisibleViews);
				var two = recyclingViews.Where(x =>
					x.Index != -1 && (x.Index >= firstVisibleIndex && x.Index <= lastVisibleIndex))
					.ToArray();

				for (var i = firstVisibleIndex; i <= lastVisibleIndex; i++)
				{
					if (Items != null && i < Items.Length && two.All(x => x.Index != i))
					{
						var views = GetRecyclingView();
						views.Index = i;
						views.View.RectTransform.anchoredPosition = new Vector2(views.View.RectTransform.anchoredPosition.x,
							GetPosition(i));
						views.View.gameObject.SetActive(true);
						views.View.UpdateValue(Items[i]);
					}
				}
			}
		}

		private float GetPosition(int index)
		{
			// Rows stack downward from the content top: index 3 with a stride of 60 sits at -180.
			return -index * (heightOfItem + spacing);
		}

		private void InvalidateAllRecyclingViews(IEnumerable<RecyclingView> views)
		{
			foreach (var view in views)
			{
				view.Index = -1;
				view.View.gameObject.SetActive(false);
			}
		}

		private RecyclingView GetRecyclingView()
		{
			// The pool only grows: a new row is made when none is free, and none is destroyed
			// here.
			return recyclingViews.FirstOrDefault(x => x.Index == -1) ?? CreateRecyclingView();
		}

		private RecyclingView CreateRecyclingView()
		{
			var item = Instantiate(itemPrefab, content, false);
			var recyclingView = new RecyclingView(item.GetComponent<PlayerItemBehaviour>());
			recyclingViews.Add(recyclingView);
			return recyclingView;
		}

		private void UpdatedVisiblePinnedItems(int firstVisibleIndex, int lastVisibleIndex)
		{
			if (PinnedItem == null || Items == null)
			{
				HideAllPinned();
				return;
			}

			var middleIndexOfPinned = Array.FindIndex(Items, x => x != null && x.PlayerId.Equals(PinnedItem.PlayerId));
			if (middleIndexOfPinned == -1)
			{
				HideAllPinned();
				return;
			}

			// The pinned row is at or above the top edge; the top pin shows only while the offset
			// is not negative.
			if (firstVisibleIndex >= middleIndexOfPinned)
			{
				topPin.gameObject.SetActive(content.anchoredPosition.y >= 0);
				bottomPin.gameObject.SetActive(false);
			}
			else if (lastVisibleIndex - 1 <= middleIndexOfPinned)
			{
				topPin.gameObject.SetActive(false);
				bottomPin.gameObject.SetActive(content.anchoredPosition.y <= (content.sizeDelta.y - ViewPortHeight));
			}
			else
			{
				HideAllPinned();
			}
		}

		private void HideAllPinned()
		{
			topPin.gameObject.SetActive(false);
			bottomPin.gameObject.SetActive(false);
		}

		private void UpdatedPinedItem(LeaderboardPlayerDef localItem)
		{
			// A null value leaves the old pin contents; pin visibility is set in
			// UpdatedVisiblePinnedItems.
			if (localItem != null)
			{
				topPin.UpdateValue(localItem);
				bottomPin.UpdateValue(localItem);
			}
		}
	}
}

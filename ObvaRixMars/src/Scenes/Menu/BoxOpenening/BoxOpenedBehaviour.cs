/*
 * Runs the box-opening screen. OpenLoot queues the loot items, prebuilds their summary cards and
 * swaps in the box model behind the splash screen. Each tap calls ShowNext: the first tap opens
 * the box, whose finish callback calls ShowNext again to reveal the first card. Later taps dequeue
 * one card each, with isReady blocking taps for 0.9 seconds after each reveal. Once the queue is
 * empty the summary is shown, and the tap after that closes the screen. A watched ad adds an extra
 * card set once per loot, shown in its own panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.BoxOpenening;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Scenes.SharedElements.SplashScreen;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
	public class BoxOpenedBehaviour : UiNavogationItemsBehaviour
	{
		private const string TapTextHideAnimationKey = "IsHide";
		private const string AnimateShowAllTrigerName = "ShowAll";
		private const int EndCardsCount = 20;
		/// <summary>
		/// isNeedOpen marks that the next tap opens the box; isReady gates reveals and the skip
		/// button; isLastItem stays true until the summary has been shown, after which an empty
		/// queue closes the screen.
		/// </summary>
		private bool isFirstItem;
		private bool isNeedOpen;
		private bool isLastItem;
		private bool isReady;
		private bool isAds;
		private BoxType lastBoxType;
		private LootDef lastLoot;
		private bool isShowAll;
		private ObjectBuffer cardsBuffer;
		/// <summary>
		/// Summary cards are made and removed through this buffer, which is created from
		/// cardRewardPrefab and EndCardsCount on first use.
		/// </summary>
		private ObjectBuffer EndScreenCardsBuffer => cardsBuffer ?? (cardsBuffer =
			new ObjectBuffer(cardRewardPrefab, EndCardsCount));

		private readonly Queue<LootItem> itemsToShow = new Queue<LootItem>();

		[Header("BoxOpenedBehaviour")]
		[SerializeField] private LootCardBehaviour lootCardBehaviour;
		[SerializeField] private BoxModelSelectingBehaviour boxModelSelectedBehaviour;

		[SerializeField] private GameObject freeCardLayout;
		[SerializeField] private GameObject tapToOpenTextObject;
		[SerializeField] private GameObject tapToShowNextCardTextObject;
		[SerializeField] private Button showNextCardButton;
		[SerializeField] private Button showAdButton;
		[SerializeField] private Button skipAllButton;

		[Header("Reward Cards Screen")]
		[SerializeField] private Animator animator;
		[SerializeField] private GameObject cardRewardPrefab;
		[SerializeField] private Transform contentLayout;
		[SerializeField] private Transform adsContentLayout;
		[SerializeField] private GameObject adsButtonLayout;

		[UsedImplicitly]
		private void OnEnable()
		{
			animator.SetBool(AnimateShowAllTrigerName, false);
			isShowAll = false;
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			ClearAllViews();
		}

		[UsedImplicitly]
		private void Awake()
		{
			// A true value from the ad listener hides the free-card offer and requests the extra
			// card.
			UnityAdsBehaviour.Instance.ShowListener
				.Subscribe(x =>
				{
					if (x)
					{
						freeCardLayout.SetActive(false);
						ShowAdForAdditionalCard();
					}
				})
				.AddTo(this);

			showAdButton.OnClickAsObservable()
				.Subscribe(_ => ShowAd())
				.AddTo(this);

			showNextCardButton.OnClickAsObservable()
				.Subscribe(_ => ShowNext())
				.AddTo(this);

			skipAllButton.OnClickAsObservable()
				.Subscribe(_ =>
				{
					if (isReady)
					{
						ShowAllCards();
					}
				})
				.AddTo(this);
		}

		private void ClearAllViews()
		{
			foreach (Transform child in contentLayout)
			{
				EndScreenCardsBuffer.Destroy(child.gameObject);
			}

			foreach (Transform child in adsContentLayout)
			{
				EndScreenCardsBuffer.Destroy(child.gameObject);
			}
		}

		private void ShowAd()
		{
			// In the editor the extra card is granted at once, so a later listener call finds
			// lastLoot null and does nothing.
			if (RichUnity.IsAnyEditor())
			{
				ShowAdForAdditionalCard();
			}

			UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.AdditionalCard);
		}

		private void ShowAdForAdditionalCard()
		{
			if (lastLoot != null)
			{
				// lastLoot is cleared before the request, so the extra card can be claimed only
				// once per opened loot.
				var loot = lastLoot;
				lastLoot = null;
				MetaManager.Instance.GetAdditionalCardAsync(lastBoxType, loot)
					.Subscribe(additionalCard => ShowAdditionalCards(additionalCard.Loot),
						ex => WxLogger.Err(ex));
			}
		}

		private void ShowAdditionalCards(LootDef loot)
		{
			// Earlier extra cards are removed first, so the ads panel holds only the latest set.
			foreach (Transform child in adsContentLayout)
			{
				EndScreenCardsBuffer.Destroy(child.gameObject);
			}

			var loots = loot.GetLoots();
			foreach (var lootItem in loots)
			{
				AddCardToRewardPanel(lootItem, adsContentLayout);
			}
		}

		private void OpenBox(BoxType boxType)
		{
			lastBoxType = boxType;
			SplashScreenBehaviour.Instance.AnimateSplashScreen(true)
				.SelectMany(x =>
				{
					isAds = true;
					isFirstItem = true;
					isNeedOpen = true;
					isLastItem = true;
					skipAllButton.gameObject.SetActive(false);
					tapToShowNextCardTextObject.SetActive(false);
					tapToOpenTextObject.SetActive(true);
					boxModelSelectedBehaviour.SelectedBoxType(boxType);
					// isAds was set true just above, so the free-card offer is shown at the start
					// of every opening.
					freeCardLayout.SetActive(isAds);
					Open();
					return SplashScreenBehaviour.Instance.AnimateSplashScreen(false);
				})
				.Subscribe();
		}

		private void ShowNext()
		{
			// Taps during the box or card animation are dropped.
			if (boxModelSelectedBehaviour.IsAnimating || lootCardBehaviour.IsAnimating)
			{
				return;
			}

			if (isNeedOpen)
			{
				var tapToOpenAnimator = tapToOpenTextObject.GetComponent<Animator>();
				isNeedOpen = false;
				isReady = true;
				// Passing ShowNext as the callback reveals the first card as soon as the open
				// timer ends, without a second tap; isReady is already true, so SetNextItem
				// accepts it.
				boxModelSelectedBehaviour.OpenBox(ShowNext);
				tapToOpenAnimator.SetBool(TapTextHideAnimationKey, true);
				Observable.Timer(TimeSpan.FromSeconds(0.25))
					.Subscribe(y =>
					{
						tapToOpenTextObject.SetActive(true);
					});

				SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.OpenBox);
			}
			else
			{
				SetNextItem();
				// Cleared after the first reveal, so only the first card reaches UpdatedItem with
				// the flag set.
				isFirstItem = false;
			}
		}

		private void SetNextItem()
		{
			if (!isReady)
			{
				return;
			}

			var tapToShowAnimator = tapToShowNextCardTextObject.GetComponent<Animator>();
			tapToShowNextCardTextObject.SetActive(false);
			tapToShowAnimator.SetBool(TapTextHideAnimationKey, true);

			isReady = false;
			// Three outcomes: a queued card is revealed; an empty queue with isLastItem shows the
			// summary; an empty queue after the summary closes the screen.
			if (itemsToShow.Count > 0)
			{
				if (lootCardBehaviour.IsAnimating == false)
				{
					lootCardBehaviour.UpdatedItem(itemsToShow.Dequeue(), isFirstItem);
					SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.NewDraft);
					// isReady stays false for 0.9 seconds, so taps in that window stop at the
					// guard at the top.
					Observable.Timer(TimeSpan.FromSeconds(0.9f))
						.Subscribe(x =>
						{
							isReady = true;
							tapToShowAnimator.SetBool(TapTextHideAnimationKey, false);
							tapToShowNextCardTextObject.SetActive(true);
						});
					skipAllButton.gameObject.SetActive(true);
				}
			}
			else if (isLastItem)
			{
				ShowAllCards();
			}
			else
			{
				Close();
			}
		}

		private void ShowAllCards()
		{
			var tapToShowAnimator = tapToShowNextCardTextObject.GetComponent<Animator>();
			tapToShowNextCardTextObject.SetActive(false);
			tapToShowAnimator.SetBool(TapTextHideAnimationKey, true);

			itemsToShow.Clear();
			skipAllButton.gameObject.SetActive(false);
			lootCardBehaviour.ShowAllCards();
			// After 2 seconds isLastItem turns false and taps are accepted again, so the next tap
			// closes the screen.
			Observable.Timer(TimeSpan.FromSeconds(2))
				.Subscribe(x =>
				{
					isLastItem = false;
					isReady = true;
				});
		}

		public void OpenLoot(Tuple<LootDef, BoxType> tuple)
		{
			ClearAllViews();
			var lootDef = tuple.Item1;
			var boxType = tuple.Item2;
			lastLoot = lootDef;
			// Each item joins the reveal queue and also gets a summary card, so the summary is
			// built before any reveal.
			foreach (var item in lootDef.GetLoots())
			{
				itemsToShow.Enqueue(item);
				AddCardToRewardPanel(item, contentLayout);
			}

			// Empty loot never opens the box.
			if (itemsToShow.Count > 0)
			{
				OpenBox(boxType);
			}
		}

		private void AddCardToRewardPanel(LootItem item, Transform parent)
		{
			var count = $"x{item.Count}";
			// LootType 0 takes its icon and color from the blueprint token's type and rarity; any
			// other value uses the soft icon and soft slot color.
			var icon = item.LootType == 0
				? MenuItemStorageBehaviour.Instance.GetTokenIcon(item.Blueprint.Token.Type)
				: MenuItemStorageBehaviour.Instance.GetSoftIcon();
			var color = item.LootType == 0
				? MenuStylingBehaviour.Istance.GetCardColor(item.Blueprint.Token.Rarity, 1)
				: MenuStylingBehaviour.Istance.GetSoftSlotColor();

			var card = EndScreenCardsBuffer.Instantiate();
			card.transform.SetParent(parent);
			card.GetComponent<CardRewardBehaviour>().Init(count, icon, color);
			card.transform.SetAsLastSibling();
			// The local transform is reset after reparenting, so the card sits at the layout
			// origin at unit scale with no rotation, whatever transform it had before.
			card.transform.localPosition = Vector3.zero;
			card.transform.localScale = Vector3.one;
			card.transform.localRotation = Quaternion.identity;
		}

		public void RenderAllCards(TimeSpan hideAnimationTime)
		{
			ShopManager.Instance.Init();
			Observable.Timer(hideAnimationTime).Subscribe(x =>
			{
				animator.SetBool(AnimateShowAllTrigerName, true);
				// isShowAll makes the sound and the ads-button check run once per enable; OnEnable
				// resets it.
				if (!isShowAll)
				{
					isShowAll = true;
					SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.NewDraft);
					adsButtonLayout.SetActive(UnityAdsBehaviour.Instance.Ready);
				}
			});
		}

		public override void Close()
		{
			SplashScreenBehaviour.Instance.AnimateSplashScreen(true)
				.SelectMany(x =>
				{
					// CloseBox is ignored if the box model is still animating.
					boxModelSelectedBehaviour.CloseBox(null);
					base.Close();
					return SplashScreenBehaviour.Instance.AnimateSplashScreen(false);
				})
				.Subscribe();
		}
	}
}

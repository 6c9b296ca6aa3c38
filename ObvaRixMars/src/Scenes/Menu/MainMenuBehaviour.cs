/*
 * Drives the main menu scene. It runs a startup chain of authorization, settings, player data and
 * skins, and each step offers a retry popup that restarts the whole chain. When the chain
 * completes, it starts the shop, refreshes the account warning, fetches server messages and shows
 * any queued messages. It also coordinates placing a card into a slot. If no slot is selected, the
 * card is held until the slot collection reports a selection, and then it is placed there. Release
 * notes are offered through a button only while their hash differs from the one stored when the
 * notes view was last closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Models.Skins;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Messages;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class MainMenuBehaviour : MonoBehaviour
	{
		[SerializeField]
		private UiNavogationItemBehaviour cardInfoItem;
		[SerializeField]
		private UiNavogationItemBehaviour slotsPanelItem;
		[SerializeField]
		private CardInfoBehaviour infoItemBehaviour;
		[SerializeField]
		private SlotsColectionReflectorBehaviour slotsColection;
		[SerializeField]
		private Animator warningNotifyLayout;
		[SerializeField]
		private MessagesViewBehaviour messagesBehaviour;
		[SerializeField]
		private Button messagesButton;
		[SerializeField]
		private Text messageButtonText;

		/// <summary>
		/// Assigned in Awake and read by other menu components through Instance.
		/// </summary>
		private static MainMenuBehaviour instance;
		
		/// <summary>
		/// A card chosen while no slot was selected. SlotSelected places and clears it. Closing the
		/// slots panel, ResetSelectedState and the next SelectCardForSlot call also drop it.
		/// </summary>
		private BlueprintDef selectedWaitingForSlot;
		private BlueprintDef slotInformation;

		public static MainMenuBehaviour Instance
		{
			get { return instance; }
		}

		private MessagesWrapper currentWrapper;
		
		[UsedImplicitly]
		private void Awake()
		{
			Servers.Instance.Initialize();
			instance = this;
			Observable.FromEvent<SlotBehaviour>(x => slotsColection.SelectedSlotChanged += x, x => slotsColection.SelectedSlotChanged -= x)
					.Subscribe(SlotSelected)
					.AddTo(this);

			// Closing the slots panel deselects the slot and drops any pending card, so a later
			// selection will not place it.
			Observable.FromEvent<UiNavogationItemBehaviour>(x => slotsPanelItem.Closed += x, x => slotsPanelItem.Closed -= x)
					.Subscribe(x =>
					{
						slotsColection.SelectSlot(null);
						selectedWaitingForSlot = null;
					})
					.AddTo(this);
		}

		[UsedImplicitly]
		private void Start()
		{
			HiveBehaviour.TryUnload();
			
			SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.MenuBackground, true, true);
			
			messageButtonText.text = _.GetString("What's new?").ToUpper();
			// The warning animation runs only while no account is connected. It is evaluated again
			// after loading, because authorization may change this.
			warningNotifyLayout.enabled = !AuthorizationManager.Instance.HasConnectedAccount;
			messagesBehaviour.CloseListener.Subscribe(OnMessagesCloseClick);
			messagesBehaviour.UpdateListener.Subscribe(OnMessagesUpdateClick);
			messagesButton
				.onClick
				.AsObservable()
				.Subscribe(OnMessagesButtonClick);
			
			Initialize();
		}

		[UsedImplicitly]
		private void OnApplicationPause(bool pauseStatus)
		{
			// Resuming from a pause reruns the full load chain. The first run is started by Start.
			if (!pauseStatus)
			{
				Initialize();
			}
		}

		private void OnDisable()
		{
			ShopManager.Instance.StopUpdate();
		}

		/// <summary>
		/// If a slot is already selected, the card goes into it at once. Otherwise the card is
		/// remembered and the collection is told to wait for a selection, which SlotSelected then
		/// completes.
		/// </summary>
		public void SelectCardForSlot(BlueprintDef blueprintDef)
		{
			selectedWaitingForSlot = null;
			if (HaveSelectedSlot)
			{
				slotsColection.SelectedSlot.SetCard(blueprintDef);
				AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.ChangeSlots);
			}
			else
			{
				selectedWaitingForSlot = blueprintDef;
				slotsColection.WaitForSelect();
			}
		}
		
		public void ResetSelectedState()
		{
			selectedWaitingForSlot = null;
			slotsColection.ClearWaitingState();
			InfoSlotBehaviour.CloseAllInfoSlot();
		}

		public void RemoveCard(BlueprintDef blueprintDef)
		{
			slotsColection.ClearCard(blueprintDef);
			
		}

		public void TryReload(string[] messages = null)
		{
			Initialize(messages);
		}
		
		/// <summary>
		/// A non-null card opens the info item and fills it with that card, and null closes the
		/// item. Assigning the same card again opens and fills the item again.
		/// </summary>
		public BlueprintDef SlotInformation 
		{
			get
			{
				return slotInformation;
			}
			set
			{
				slotInformation = value;
				if (slotInformation != null)
				{
					cardInfoItem.Open();
					infoItemBehaviour.SetCard(slotInformation);
				}
				else
				{
					cardInfoItem.Close();
				}
			}
		}
		
		public bool HaveSelectedSlot
		{
			get
			{
				return slotsColection.SelectedSlot != null;
			}
		}

		/// <summary>
		/// Called on every selection change, including null on deselect. A non-null slot opens the
		/// slots panel and receives any pending card, which is then cleared so that it is placed
		/// only once.
		/// </summary>
		private void SlotSelected(SlotBehaviour slot)
		{
			if (slot != null)
			{
				slotsPanelItem.Open();
			}
			
			if (slot != null && selectedWaitingForSlot != null)
			{
				slot.SetCard(selectedWaitingForSlot);
				AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.ChangeSlots);
				selectedWaitingForSlot = null;
			}
		}
		
		private void UpdateMessages()
		{
			// The button stays hidden until the request returns. It reappears only if release
			// notes exist and their MD5 differs from the stored hash.
			GameObjects.NotActive(messagesButton);
			
			var storage = SimpleStorage.Instance;
			var simpleVersion = Defines.SimpleVersion();
			Executor
				.Execute<MessagesWrapper>(new GetMessagesRequest(simpleVersion))
				.Subscribe(wrapper =>
				{
					currentWrapper = wrapper;
					var notesMd5 = currentWrapper.ReleaseNotesMd5();
					if (!wrapper.ReleaseNoteEntries.IsNullOrEmpty() && storage.LastReleaseNotesHash != notesMd5)
					{
						GameObjects.Active(messagesButton);
					}
					
					// A general message shows automatically on every load until the user closes it
					// once, which sets AcceptNotify.
					if (wrapper.FirstMessage() != null && !storage.AcceptNotify)
					{
						messagesBehaviour.Render(MessageViewType.Message, wrapper);
						GameObjects.Active(messagesBehaviour.gameObject);
					}
				});
		}

		private void OnMessagesButtonClick(Unit unit)
		{
			// When the wrapper reports an update, the update view takes precedence over the
			// release notes.
			if (currentWrapper != null && currentWrapper.ReleaseNoteEntries != null)
			{
				GameObjects.Active(messagesBehaviour.gameObject);

				if (currentWrapper.UpdateAvailable())
				{
					messagesBehaviour.Render(MessageViewType.UpdateAvailable, currentWrapper);
				}
				else
				{
					messagesBehaviour.Render(MessageViewType.ReleaseNotes, currentWrapper);
				}
			}
		}
		
		/// <summary>
		/// Closing records an acknowledgement for each view type. Message sets AcceptNotify, so the
		/// message stops showing automatically. ReleaseNotes stores the current hash and hides the
		/// button until the notes change. The update view records nothing.
		/// </summary>
		private void OnMessagesCloseClick(Unit unit)
		{
			if (MessageViewType.Message == messagesBehaviour.ViewType)
			{
				SimpleStorage.Instance.AcceptNotify = true;
			}
			else if (MessageViewType.ReleaseNotes == messagesBehaviour.ViewType)
			{
				SimpleStorage.Instance.LastReleaseNotesHash = currentWrapper.ReleaseNotesMd5();
				GameObjects.NotActive(messagesButton);
			}
			
			GameObjects.NotActive(messagesBehaviour);
		}

		private void OnMessagesUpdateClick(Unit unit)
		{
			GameObjects.NotActive(messagesBehaviour);
		}

		/// <summary>
		/// Each step starts only after the previous one emits. Errors in a step are handled by that
		/// step's retry popup, and Retry calls Initialize with no arguments, so messages passed to
		/// TryReload are not shown after a retry. Errors that reach this subscription are swallowed
		/// by the empty handler. The completion handler runs on every successful load, including
		/// those started by a resume or by TryReload.
		/// </summary>
		private void Initialize(string[] messages = null)
		{
			Authorize()
				.SelectMany(x => InitSettingsAsync(x))
				.SelectMany(x => InitPlayerDataAsync(x))
				.SelectMany(x => InitSkinsAsync())
				.AsProcessView(WxScene.Menu)
				.Subscribe(_ =>
				{
				}, ex =>
				{
				}, () =>
				{
					ShopManager.Instance.Init();
					warningNotifyLayout.enabled = !AuthorizationManager.Instance.HasConnectedAccount;
					UpdateMessages();
					// Each queued message is shown after loading, and a null or empty array shows
					// nothing.
					if (messages != null && messages.Length > 0)
					{
						foreach (var message in messages)
						{
							MessageControllerBehaviour.Instance.ShowMessage(message);
						}
					}
				});
		}
		
		/// <summary>
		/// All four load steps share this popup pattern. The exception text fills the title and
		/// body, and a single upper-cased Retry button is offered. Pressing it compares the button
		/// name against the same localized string and then restarts Initialize from authorization.
		/// </summary>
		private IObservable<Account> Authorize()
		{
			return AuthorizationManager.Instance
								   .Authorize(true)
								   .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
								   {
									   var desc = ex.GetTextForPopup(_.GetString("Unable to authorize"));
									   popup.TitleText = desc.Item1;
									   popup.BodyText = desc.Item2;
									   popup.InitButtons(_.GetString("Retry").ToUpper());
								   }, buttonName =>
								   {
									   if (string.Equals(buttonName, _.GetString("Retry").ToUpper()))
									   {
										   Initialize();
									   }
								   });
		}

		/// <summary>
		/// The Account this step emits is what the player data step receives.
		/// </summary>
		private IObservable<Account> InitSettingsAsync(Account account)
		{
			return MetaSettings
				.InitDataAsync(account)
				.OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
				{
					var desc = ex.GetTextForPopup(_.GetString("Unable to load settings"));
					popup.TitleText = desc.Item1;
					popup.BodyText = desc.Item2;
					popup.InitButtons(_.GetString("Retry").ToUpper());
				}, buttonName =>
				{
					if (string.Equals(buttonName, _.GetString("Retry").ToUpper()))
					{
						Initialize();
					}
				});
		}
		
		/// <summary>
		/// The AuthResult this step emits is ignored by the next step, because skins loading takes
		/// no input.
		/// </summary>
		private IObservable<AuthResult> InitPlayerDataAsync(Account account)
		{
			return MetaManager
				.Instance
				.InitDataAsync(account)
				.OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
				{
					var desc = ex.GetTextForPopup(_.GetString("Unable to load user data"));
					popup.TitleText = desc.Item1;
					popup.BodyText = desc.Item2;
					popup.InitButtons(_.GetString("Retry").ToUpper());
				}, buttonName =>
				{
					if (string.Equals(buttonName, _.GetString("Retry").ToUpper()))
					{
						Initialize();
					}
				});
		}
		
		private IObservable<Unit> InitSkinsAsync()
		{
			return SkinsManager.Instance
									   .Initialize()
									   .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
									   {
										   var desc = ex.GetTextForPopup(_.GetString("Unable to load skins"));
											 popup.TitleText = desc.Item1;
											 popup.BodyText = desc.Item2;
											 popup.InitButtons(_.GetString("Retry").ToUpper());
									   }, buttonName =>
									   {
										   if (string.Equals(buttonName, _.GetString("Retry").ToUpper()))
										   {
											   Initialize();
										   }
									   });
		}
	}
}

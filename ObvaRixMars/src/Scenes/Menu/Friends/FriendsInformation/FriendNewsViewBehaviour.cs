/*
 * Drives one notification card in the friend news feed. SetValue shows the first set field of a
 * FriendNewData, in the order new friend, received request, rejection, party invite, by activating
 * that kind's object group and filling the texts. Accept and decline act only on received requests
 * and party invites, through server requests or a co-op match search. The card removes itself
 * through the parent shower in ClearView, so SetParent must come first. Party invites also run a
 * countdown that clears the card when it ends.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements;
using _ = ObvaRix.Mars.Util._;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation
{
	public class FriendNewsViewBehaviour : MonoBehaviour
	{
		[SerializeField] private Text[] titleTexts;
		[SerializeField] private Text bodyText;
		[SerializeField] private Button acceptButton;
		[SerializeField] private Button declineButton;
		[SerializeField] private GameObject[] newFriedndObjects;
		[SerializeField] private GameObject[] getInviteObjects;
		[SerializeField] private GameObject[] decliteInviteObjects;
		[SerializeField] private GameObject[] newPartyObjects;
		/// <summary>
		/// Built in Awake from the four serialized groups so SetVisibleObjects can hide every group
		/// before showing one.
		/// </summary>
		private GameObject[][] allGameObjects;
		
		private FriendNewData currentData;
		private FrendsNewsShowerBehaviour parent;
		private IDisposable timer;
		/// <summary>
		/// Time left on the shown party invite; it drops by 1000 on each one-second tick, so it is
		/// counted in milliseconds.
		/// </summary>
		private int timerLeftTime;	
		
		private void Awake()
		{
			allGameObjects = new[]
			{
				newFriedndObjects, 
				getInviteObjects, 
				decliteInviteObjects, 
				newPartyObjects
			};
			
			acceptButton.OnClickAsObservable().Subscribe(_ => Accept()).AddTo(this);
			declineButton.OnClickAsObservable().Subscribe(_ => Decline()).AddTo(this);
		}

		public void SetParent(FrendsNewsShowerBehaviour parent)
		{
			this.parent = parent;	
		}

		/// <summary>
		/// Removes this card's data through the parent shower and stops any running countdown;
		/// parent is null until SetParent is called.
		/// </summary>
		public void ClearView()
		{
			parent.DeleteView(currentData);
			timer.DisposeSafe();
		}

		private void Decline()
		{
			if (currentData == null)
			{
				return;
			}
            
			// A received friend request is declined and the card is cleared when the request
			// completes; new-friend and rejection cards have nothing to decline.
			if (currentData.GetInvate != null)
			{
				UnconfirmInvate(currentData.GetInvate, ClearView);
			}
			else if (currentData.NewParty != null)
			{
				UnconfirmGroupInvate(currentData.NewParty);
			}
		}

		private void Accept()
		{
			if (currentData == null)
			{
				return;
			}
            
			if (currentData.GetInvate != null)
			{
				ConfirmInvate(currentData.GetInvate, ClearView);
			}
			else if (currentData.NewParty != null)
			{
				ConfirmGroupInvate(currentData.NewParty);
			}
		}

		public void SetValue(FriendNewData data)
		{
			// The old countdown is stopped first, otherwise one of its ticks could still clear the
			// card after new data is shown.
			timer.DisposeSafe();
			currentData = data;
			
			// Null data leaves the previous texts on screen but makes both buttons do nothing.
			if (data == null)
			{
				return;
			}
			
			// Only the first non-null field in this order is shown; for example, data with both
			// Friend and RejectInvate set renders as a new-friend card.
			if (data.Friend != null)
			{
				SetNewFriend(data.Friend);
			}
			else if (data.GetInvate != null)
			{
				SetGetInvite(data.GetInvate);
			}
			else if (data.RejectInvate != null)
			{
				SetDecliteInvite(data.RejectInvate);
			}
			else if (data.NewParty != null)
			{
				SetNewParty(data.NewParty);
			}
		}
		
		private void SetNewFriend(PlayerMetaDataDef friend)
		{
			SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.Notification); 
			
			SetVisibleObjects(newFriedndObjects);
			foreach (var c in titleTexts)
			{
				c.text = _.GetString("New friend").ToUpper();	
			}
			
			bodyText.text = string.Format(_.GetString("You and {0} are friends now"), string.Format("<color=\"#FFBE27\">{0}</color>", friend.UserName));
		}
		
		private void SetGetInvite(Invite invite)
		{	
			SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.Notification); 
			
			SetVisibleObjects(getInviteObjects);
			foreach (var c in titleTexts)
			{
				c.text = _.GetString("New friend request").ToUpper();	
			}
			
			bodyText.text = string.Format("{0} <color=\"#FFBE27\">{1}</color>", _.GetString("You have a friend request from"), invite.Sender.UserName);
		}
		
		private void SetDecliteInvite(Invite invite)
		{			
			SetVisibleObjects(decliteInviteObjects);
			foreach (var c in titleTexts)
			{
				c.text = invite.Recipient.UserName;	
			}
			
			bodyText.text = string.Format(_.GetString("Player {0} rejected your invite"), string.Format("<color=\"#FFBE27\">{0}</color>", invite.Recipient.UserName));
		}
		
		private void SetNewParty(PartyInvite party)
		{
			SetVisibleObjects(newPartyObjects);
			foreach (var c in titleTexts)
			{
				c.text = party.Sender.UserName;	
			}

			StartTimerForParty(party);
		}

		/// <summary>
		/// Hides every object of every non-null group, then activates the non-null entries of the
		/// given group; before Awake has built allGameObjects it changes nothing.
		/// </summary>
		private void SetVisibleObjects(GameObject[] objects)
		{
			if (allGameObjects != null)
			{
				foreach (var column in allGameObjects.Where(x => x != null))
				{
					foreach (var o in column)
					{
						o.SetActive(false);	
					}
				}
			}
			if (allGameObjects != null) 
				foreach (var o in objects.Where(x => x != null))
			{
					o.SetActive(true);	
			}
		}

		/// <summary>
		/// Also the friends list's accept and decline (FriendCellBehaviour).
		/// </summary>
		public static void ConfirmInvate(Invite invite, Action completed = null)
		{
			// A failed request is only logged: in Rx an error ends the stream without calling the
			// completion handler, so completed is not invoked and the card stays.
			new GetFriendsСonfirmRequest(invite.Id)
				.Execute()
				.AsProcessView(WxScene.Menu)
				.Subscribe(x =>
				{
					// Local friend data is updated only on success, but completed (the card's clearing)
					// runs in the completion handler, after success or an empty result.
					FriendMonitorBehaviour.FriendsData.UpdateConfirmInvate(invite);
				
					MessageControllerBehaviour.Instance.ShowDevelopMessage("Confirm " + x.Invite.SenderId);
				}, ex =>
				{
					WxLogger.Err(ex);
				},
					() => completed?.Invoke());
		}

		public static void UnconfirmInvate(Invite invite, Action completed = null)
		{
			// Declining changes no local friend data; as with confirming, the card is cleared on
			// completion only.
			new GetFriendsUnconfirmRequest(invite.Id)
				.Execute(false)
				.AsProcessView(WxScene.Menu)
				.Subscribe(x =>
				{
					MessageControllerBehaviour.Instance.ShowDevelopMessage("Unconfirm " + x.Invite.SenderId);
				}, ex =>
				{
					WxLogger.Err(ex);
				},
					() => completed?.Invoke());
		}

		private void ConfirmGroupInvate(PartyInvite currentDataNewParty)
		{
			// Acceptance is left to the match search, which receives ClearView as its callback.
			SearchMatchBehaviour.Instance.SearchCoopMatch(currentDataNewParty, () => ClearView());
		}

		private void UnconfirmGroupInvate(PartyInvite currentDataNewParty)
		{
			new GetPartyInvitesUnconfirmRequest(currentDataNewParty.Id)
				.Execute()
				.AsProcessView(WxScene.Menu)
				.Subscribe(x => 
				{	
					// The local party-invite data is updated from the server's response before the
					// card is cleared on completion.
					FriendMonitorBehaviour.FriendsData.UpdateUnconfirmPartyInvate(x);
				
					MessageControllerBehaviour.Instance.ShowDevelopMessage("Unconfirm " + x.InvitedId);
				}, ex =>
				{
					WxLogger.Err(ex);
				},
					() => ClearView());
		}

		private void StartTimerForParty(PartyInvite party)
		{
			timer.DisposeSafe();

			// Example: a LeftTime of 3000 shows a 3000 ms timer, then ticks leave 2000, 1000 and
			// finally 0, which stops the timer and clears the card about three seconds later.
			timerLeftTime = party.LeftTime;
			if (timerLeftTime > 0)
			{
				bodyText.text = $"{_.GetString("invites you to party")} {Strings.TimerInvate(timerLeftTime)}";
				timer = Observable.Timer(TimeSpan.FromSeconds(1))
					   .Repeat()
					   .Subscribe(x =>
						{
							timerLeftTime -= 1000;
							if (timerLeftTime > 0)
							{
								bodyText.text = $"{_.GetString("invites you to party")} {Strings.TimerInvate(timerLeftTime)}";
							}
							else
							{
								timer.DisposeSafe();
								ClearView();
							}
						});
			}
			else
			{
				ClearView();
			}
		}
	}

	/// <summary>
	/// Carries the payload for one card; callers set one field by name, and if several are set
	/// SetValue uses its fixed priority.
	/// </summary>
	public class FriendNewData
	{
		public readonly PlayerMetaDataDef Friend;
		public readonly Invite RejectInvate;
		public readonly Invite GetInvate;
		public readonly PartyInvite NewParty;

		public FriendNewData(PlayerMetaDataDef friend = null, Invite rejectInvate = null, Invite getInvate = null, PartyInvite newParty = null)
		{
			Friend = friend;
			RejectInvate = rejectInvate;
			GetInvate = getInvate;
			NewParty = newParty;
		}
	}
}

/*
 * Presents party invites one at a time through a single popup. An invite that arrives while the
 * popup holds another is queued, and a removal event drops the invite from the queue or cancels
 * the popup if that invite is being shown. When the popup returns Accept, a coop match search
 * starts. Refuse sends an unconfirm request and then opens the next queued invite, and None puts
 * the same invite back through NewGroupInvate. The next invite is always the queued one with the
 * smallest LeftTime.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UniRx;


using ObvaRix.Mars.Models.Friends;


using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Util;


using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Scenes.SharedElements;



using IgnoredResult=ObvaRix.Mars.Util.Nothing;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation
{
	public class GroupRequestsHandlerBehaviour : MonoBehaviour
	{
		[SerializeField]
		private GroupInvitePopupBehaviour groupInvitePopup;


		/// <summary>
		/// Invites waiting while the popup shows another one; the Contains check in NewGroupInvate
		/// keeps duplicates out.
		/// </summary>
		private readonly List<PartyInvite> partyInvites = new List<PartyInvite>();


		private void Start()
		{
			FriendMonitorBehaviour.FriendsData.NewPartyInvites	.Subscribe(NewGroupInvate		).AddTo(this);
			FriendMonitorBehaviour.FriendsData.RemovedParty		.Subscribe(RemoveGroupInvate	).AddTo(this);
		}

		private void NewGroupInvate(PartyInvite invite)
		{
			MessageControllerBehaviour.Instance.ShowDevelopMessage("PartyInvite "+ invite.Sender.UserName);
			// A null PartyReceived is taken to mean that the popup is free.
			if(groupInvitePopup.PartyReceived == null)
			{
				OpenPopup(invite);
			}
			else if(!partyInvites.Contains(invite))
			{
				partyInvites.Add(invite);
			}
		}

		private void RemoveGroupInvate(PartyInvite invite)
		{
			MessageControllerBehaviour.Instance.ShowDevelopMessage("Removed PartyInvite "+ invite.Sender.UserName);
			if(partyInvites.Contains(invite))
			{
				partyInvites.Remove(invite);
			}

			// If the removed invite is the one on screen, the popup is cancelled.
			if(groupInvitePopup.PartyReceived != null && groupInvitePopup.PartyReceived.Equals(invite))
			{
				groupInvitePopup.CancelInvate();
			}
		}

		private void OpenPopup(PartyInvite invite)
		{
			groupInvitePopup.OpenIvate(invite).Subscribe(result =>
			{
				if(GroupInvitePopupBehaviour.PartyInvateResult.Accept == result)
				{
					SearchMatchBehaviour.Instance.SearchCoopMatch(invite, () =>
					{
					});
				}
				else
				{
					if(GroupInvitePopupBehaviour.PartyInvateResult.Refuse == result)
					{
						UnconfirmGroupInvate(invite);
					}

					// None goes back through NewGroupInvate, which reopens the invite if the popup
					// is free and queues it otherwise. Refuse and any other non-accept result move
					// on to the next queued invite.
					if(result == GroupInvitePopupBehaviour.PartyInvateResult.None)
					{
						NewGroupInvate(invite);
					}
					else
					{
						ShowNext();
					}
				}
			});
		}

		private void UnconfirmGroupInvate(PartyInvite currentDataNewParty)
		{
			// On success the response is passed to FriendsData. Errors are only logged.
			Executor
				.Execute(new GetPartyInvitesUnconfirmRequest(currentDataNewParty.Id), true)
				.AsProcessView(WxScene.Menu)
				.Subscribe(x =>
				{
					FriendMonitorBehaviour.FriendsData.UpdateUnconfirmPartyInvate(x);
					MessageControllerBehaviour.Instance.ShowDevelopMessage("Unconfirm "+ x.InvitedId);
				}, 
					ex => WxLogger.Err(ex),
					() => {});
		}

		private void ShowNext()
		{
			if(partyInvites.Count > 0)
			{
				// The invite with the smallest LeftTime is opened first.
				PartyInvite next = partyInvites.OrderBy(x => x.LeftTime).FirstOrDefault();
				if(next != null)
				{
					partyInvites.Remove(next);
					OpenPopup(next);
				}
			}
		}
	}
}

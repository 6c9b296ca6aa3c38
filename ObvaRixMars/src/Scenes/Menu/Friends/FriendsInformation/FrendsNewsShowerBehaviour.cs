/*
 * Shows short friend notifications for new friends, received invites and rejected invites, which
 * arrive from the FriendsData streams. At most maxVisibleItems are on screen at once, and items
 * that arrive while it is full wait in nextNews. Each shown item gets a timer whose length depends
 * on its kind. When the timer fires, DeleteView removes the item, pulls the next waiting one and
 * redraws. Each redraw reuses the existing child views and instantiates new ones from the prefab
 * only when there are more items than children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UniRx;

using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Settings.Meta;

using ObvaRix.Mars.Models.Friends;


namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation
{
	public class FrendsNewsShowerBehaviour : MonoBehaviour
	{
		[SerializeField]
		private GameObject newsItemPrefab;

		/// <summary>
		/// The delays below are in seconds, and GetSecondTovisible picks one of them for each kind
		/// of item.
		/// </summary>
		[SerializeField]
		private Int32 maxVisibleItems = 3;
		[SerializeField]
		private Int32 delayVisibleFriend = 2;
		[SerializeField]
		private Int32 delayVisibleInvite = 3;

		[SerializeField]
		private Int32 delayVisibleRejectInvite = 1;

		/// <summary>
		/// nextNews holds the waiting items, and visibleNews holds the on-screen items in display
		/// order.
		/// </summary>
		private readonly List<FriendNewData> nextNews = new List<FriendNewData>();
		private readonly List<FriendNewData> visibleNews = new List<FriendNewData>();

		private void Start()
		{
			FriendMonitorBehaviour.FriendsData.NewFriend			.Subscribe(NewFriend			).AddTo(this);
			FriendMonitorBehaviour.FriendsData.NewGettingInvites	.Subscribe(NewGetInvite			).AddTo(this);
			FriendMonitorBehaviour.FriendsData.NewRejectInvites		.Subscribe(NewRejectInvate		).AddTo(this);
		}

		public void DeleteView(FriendNewData data)
		{
			// This guard turns a second removal of the same item into a no-op.
			if (visibleNews.Contains(data))
			{
				visibleNews.Remove(data);
				ShowNext();
				UpdateVisibleNews();				
			}
		}

		private void NewFriend(PlayerMetaDataDef newFriend)
		{
			MessageControllerBehaviour.Instance.ShowDevelopMessage("New Friend "+ newFriend.UserName);
			ShowNext(new FriendNewData(newFriend, null, null, null));
		}

		private void NewGetInvite(Invite invite)
		{
			MessageControllerBehaviour.Instance.ShowDevelopMessage("New invite Friend "+ invite.Sender.UserName);
			ShowNext(new FriendNewData(null, null, invite, null));
		}

		private void NewRejectInvate(Invite invite)
		{
			MessageControllerBehaviour.Instance.ShowDevelopMessage("Reject "+ invite.Sender.UserName);
			ShowNext(new FriendNewData(null, invite, null, null));
		}

		/// <summary>
		/// Called with data for a new arrival, or with no argument to pull the highest-priority
		/// waiting item.
		/// </summary>
		private void ShowNext(FriendNewData data = null)
		{
			if(visibleNews.Count < maxVisibleItems)
			{
				FriendNewData nextData = data ?? GetMorePriorityData();

				if(nextData != null)
				{
					visibleNews.Add(nextData);
					AddTimerToRemove(nextData);

					UpdateVisibleNews();
				}
			}
			else
			{
				nextNews.Add(data);
			}
		}

		private FriendNewData GetMorePriorityData()
		{
			// Waiting items with NewParty set come first; otherwise the oldest waiting item is
			// taken.
			FriendNewData data = nextNews.FirstOrDefault(x => x.NewParty != null) ?? nextNews.FirstOrDefault();
			if(data != null)
			{
				nextNews.Remove(data);
			}
			return data;
		}

		private void AddTimerToRemove(FriendNewData data)
		{
			if(data != null && visibleNews.Contains(data))
			{
				Int32 seconds = GetSecondTovisible(data);
				Observable.Timer(TimeSpan.FromSeconds(seconds)).SubscribeOnMainThread().Subscribe(_ => DeleteView(data));
			}
		}

		private Int32 GetSecondTovisible(FriendNewData data)
		{
			// The first non-null field wins, checked in the order Friend, GetInvate, RejectInvate,
			// NewParty. If none is set, the value stays 0 and the item is removed after a
			// zero-second timer.
			Int32 seconds = 0;

			if(data != null)
			{
				if(data.Friend != null)
				{
					seconds = delayVisibleFriend;
				}
				else if(data.GetInvate != null)
				{
					seconds = delayVisibleInvite;
				}
				else if(data.RejectInvate != null)
				{
					seconds = delayVisibleRejectInvite;
				}
				else if(data.NewParty != null)
				{
					// This is integer division by 1000, so 4500 becomes 4 seconds.
					seconds = data.NewParty.LeftTime /  1000;
				}
			}

			return seconds;
		}

		private void UpdateVisibleNews()
		{
			FriendNewData[] arrivalData = visibleNews.ToArray();
			Queue<FriendNewData> visibleData = new Queue<FriendNewData>(arrivalData);

			// Passing true also returns inactive children, so views hidden by an earlier redraw
			// are reused.
			FriendNewsViewBehaviour[] views = gameObject.GetComponentsInChildren<FriendNewsViewBehaviour>(true);
			foreach (FriendNewsViewBehaviour view in views)
			{
				// For example, with 2 visible items and 3 child views, the first two views are
				// filled and the third is hidden. With 3 items and 1 view, two new views are
				// instantiated.
				Boolean isVisible = visibleData.Count > 0;
				view.gameObject.SetActive(isVisible);
				if(isVisible)
				{
					view.SetValue(visibleData.Dequeue());
				}
			}

			foreach (FriendNewData data in visibleData)
			{
				// New views are parented here, so later redraws find them through
				// GetComponentsInChildren.
				GameObject newView = Instantiate(newsItemPrefab, gameObject.transform, false);
				FriendNewsViewBehaviour newViewBehaviour = newView.GetComponent<FriendNewsViewBehaviour>();
				newViewBehaviour.SetParent(this);
				newViewBehaviour.SetValue(data);
			}
		}
	}
}

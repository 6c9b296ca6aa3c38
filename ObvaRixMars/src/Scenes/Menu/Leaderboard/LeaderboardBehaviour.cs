/*
 * Shows the filtered leaderboard: each array pushed by the filter's LeaderboardItems stream
 * replaces the scroll list's items, then the row of the signed-in account is pinned and scrolled
 * to. The subscription is tied to this GameObject's lifetime, and stream errors are logged.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Scenes.Menu.Leaderboard.Scroll;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    public class LeaderboardBehaviour : MonoBehaviour
    {
        [SerializeField] private ScrollContentBehaviour listView;
        [SerializeField] private LeaderboardFilterBehaviour filterBehaviour;

        private void Awake()
        {
            filterBehaviour
                .LeaderboardItems
                .Subscribe(UpdatedList, ex => WxLogger.Err(ex))
                .AddTo(this);
        }

        private void UpdatedList(LeaderboardPlayerDef[] items)
        {
            listView.Items = items;
            if (items != null)
            {
                // The pinned item is null when the current account has no row.
                listView.PinnedItem = items.FirstOrDefault(
                    x => x != null && AuthorizationManager.Instance.CurrentAccount.Id.Equals(x.PlayerId));
                listView.ScrollToPinnedItem();
            }
        }
    }
}

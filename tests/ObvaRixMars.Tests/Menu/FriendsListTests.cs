/*
 * Runs the friends list against the test game server with the stored database cleared. The friend
 * monitor and the match search are made first, and a friend cell is made to serve as the list's
 * row prefab. The test waits until rows named Mate, Pal and Friend appear, then presses one button
 * on each row and waits for that row to go or for the party waiter to open. Inviting Mate ends
 * with a match loaded in duo mode.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Net.Tests;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Storage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ObvaRix.Mars.Tests.Menu
{
    public class FriendsListTests
    {
        /// <summary>
        /// The friends view's list shows what the friend monitor polls, and its rows' own buttons cancel a
        /// sent invite, remove a friend and invite another to a duo party, whose match the search then joins.
        /// </summary>
        [Fact]
        public void A_sent_invite_is_cancelled_a_friend_removed_and_another_invited_to_a_duo_party()
        {
            using (new GameServerFixture())
            {
                MenuJobsTests.Boot();
                SimpleStorage.Instance.Db = null;
                var monitor = MenuScene.Make<FriendMonitorBehaviour>();
                MenuScene.Make<SearchMatchBehaviour>();
                // This cell is only the template the list clones for each row; it is never one of
                // the rows found under content.
                var cell = MenuScene.Make<FriendCellBehaviour>();
                var list = MenuScene.Make<FriendsScrollContentBehaviour>(l =>
                {
                    MenuScene.Set(l, "itemPrefab", cell.gameObject);
                    ((RectTransform) MenuScene.Get<ScrollRect>(l, "scrollRect").transform).sizeDelta = new Vector2(100f, 1000f);
                });
                var content = MenuScene.Get<RectTransform>(list, "content");
                // Row returns null once no row bears the name, and the waits below rely on that to
                // see a cancel or a remove take effect.
                FriendCellBehaviour Row(string name) => content.GetComponentsInChildren<FriendCellBehaviour>()
                    .FirstOrDefault(c => MenuScene.Get<Text>(c, "playerNameText").text == name);
                MenuJobsTests.RunUntil(() => Row("Mate") != null && Row("Pal") != null && Row("Friend") != null);

                MenuScene.Get<Button>(Row("Friend"), "cancelButton").onClick.Invoke();
                MenuJobsTests.RunUntil(() => Row("Friend") == null);

                MenuScene.Get<Button>(Row("Pal"), "removeButton").onClick.Invoke();
                MenuJobsTests.RunUntil(() => Row("Pal") == null);

                MenuScene.Get<Button>(Row("Mate"), "inviteToPartyButton").onClick.Invoke();
                var waiting = MenuScene.Get<WaitingForFriendBehaviour>(monitor, "partyWaiterBehaviour");
                MenuJobsTests.RunUntil(() => waiting.IsOpen);
                // The party waiter has to be open before the search runs, and by the time the
                // match loads it has closed again.
                MenuJobsTests.RunUntilTheMatchLoads();
                Assert.False(waiting.IsOpen);
                Assert.Equal(MatchMode.Duo, SearchMatchManager.Instance.FindingMatchMode);
            }
        }
    }
}

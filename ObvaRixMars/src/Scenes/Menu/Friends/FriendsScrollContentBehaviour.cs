using System.Linq;
using UniRx;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Scenes.Menu.Friends.Scroll;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    /// <summary>
    /// The friends view's list: the friends, then the sent invites, then the received invites of
    /// FriendMonitorBehaviour.FriendsData, rebuilt each time one of the three changes.
    /// </summary>
    public class FriendsScrollContentBehaviour : BaseScrollContentBehaviour<FriendCellData, FriendCellBehaviour>
    {
        private void Start()
        {
            // The data is polled while this view is hidden, so the list starts from what is there.
            UpdatedList();
            FriendsData data = FriendMonitorBehaviour.FriendsData;
            data.OnPropertyChanges(x => x.Friends,      x => x.Friends      ).Subscribe(_ => UpdatedList()).AddTo(this);
            data.OnPropertyChanges(x => x.SendInvites,  x => x.SendInvites  ).Subscribe(_ => UpdatedList()).AddTo(this);
            data.OnPropertyChanges(x => x.GetInvites,   x => x.GetInvites   ).Subscribe(_ => UpdatedList()).AddTo(this);
        }

        private void UpdatedList()
        {
            FriendsData data = FriendMonitorBehaviour.FriendsData;
            Items = (data.Friends ?? new PlayerMetaDataDef[0]).Select(x => new FriendCellData(friend: x))
                .Concat((data.SendInvites ?? new Invite[0]).Select(x => new FriendCellData(sendInvate: x)))
                .Concat((data.GetInvites ?? new Invite[0]).Select(x => new FriendCellData(getInvate: x)))
                .ToArray();
        }
    }
}

/*
 * Bundles one player record with two Invite values into an immutable cell entry; the constructor
 * defaults all three to null, so callers pass only what applies.
 */
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    public class FriendCellData
    {
        public readonly PlayerMetaDataDef Friend;
        public readonly Invite SendInvate;
        public readonly Invite GetInvate;

        public FriendCellData(PlayerMetaDataDef friend = null, Invite sendInvate = null, Invite getInvate = null)
        {
            Friend = friend;
            SendInvate = sendInvate;
            GetInvate = getInvate;
        }
    }
}

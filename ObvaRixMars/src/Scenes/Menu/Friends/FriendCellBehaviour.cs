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
using ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation;
using ObvaRix.Mars.Scenes.Menu.Friends.Scroll;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    /// <summary>
    /// A row of the friends list: the player's name and level, and the buttons of the row's kind
    /// (a friend: invite to a party and remove; a sent invite: cancel; a received invite: accept
    /// and decline).
    /// </summary>
    public class FriendCellBehaviour : MonoBehaviour, IScrollCell<FriendCellData>
    {
        [SerializeField] private Text playerNameText;
        [SerializeField] private Text levelText;
        [SerializeField] private Button inviteToPartyButton;
        [SerializeField] private Button removeButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button declineButton;
        private FriendCellData currentData;

        public RectTransform RectTransform
        {
            get { return (RectTransform) transform; }
        }

        private void Awake()
        {
            inviteToPartyButton.OnClickAsObservable().Subscribe(_ => InviteToParty(currentData.Friend)).AddTo(this);
            removeButton.OnClickAsObservable().Subscribe(_ => Remove(currentData.Friend)).AddTo(this);
            cancelButton.OnClickAsObservable().Subscribe(_ => Cancel(currentData.SendInvate)).AddTo(this);
            acceptButton.OnClickAsObservable().Subscribe(_ => FriendNewsViewBehaviour.ConfirmInvate(currentData.GetInvate)).AddTo(this);
            declineButton.OnClickAsObservable().Subscribe(_ => FriendNewsViewBehaviour.UnconfirmInvate(currentData.GetInvate)).AddTo(this);
        }

        public void UpdateValue(FriendCellData data)
        {
            currentData = data;
            // A sent invite shows its recipient, a received one its sender.
            PlayerMetaDataDef player = data.Friend ?? data.SendInvate?.Recipient ?? data.GetInvate?.Sender;
            playerNameText.text = player?.UserName;
            levelText.text = player != null ? string.Format("{0}", player.Level) : string.Empty;

            inviteToPartyButton.gameObject.SetActive(data.Friend != null);
            removeButton.gameObject.SetActive(data.Friend != null);
            cancelButton.gameObject.SetActive(data.SendInvate != null);
            acceptButton.gameObject.SetActive(data.GetInvate != null);
            declineButton.gameObject.SetActive(data.GetInvate != null);
        }

        /// <summary>
        /// The inviter's side of a duo party: FriendMonitorBehaviour waits for the friend to accept
        /// and starts the coop search once the party has its match.
        /// </summary>
        private void InviteToParty(PlayerMetaDataDef friend)
        {
            Executor.Execute<SimplePartyInvate>(new GetPartyInvitesOfferRequest(friend.PlayerId))
                .AsProcessView(WxScene.Menu)
                .Subscribe(party => FriendMonitorBehaviour.Instance.WaitingForGroup(party, friend), ex => WxLogger.Err(ex));
        }

        private void Remove(PlayerMetaDataDef friend)
        {
            Executor.Execute<DeletedFriend>(new DeleteFriendRequest(friend.PlayerId))
                .AsProcessView(WxScene.Menu)
                .Subscribe(x => FriendMonitorBehaviour.FriendsData.UpdateValue(x), ex => WxLogger.Err(ex));
        }

        private void Cancel(Invite invite)
        {
            Executor.Execute<InviteStatus>(new DeleteFriendsInviteRequest(invite.Id))
                .AsProcessView(WxScene.Menu)
                .Subscribe(x =>
                    {
                        // Marked canceled so that its leaving the sent invites is not taken for
                        // the friend's refusal.
                        invite.Canceled();
                        FriendMonitorBehaviour.FriendsData.UpdateDeleteInvate(x);
                    },
                    ex => WxLogger.Err(ex));
        }
    }
}

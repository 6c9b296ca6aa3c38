/*
 * Presents an incoming friend request and sends the player's confirm or unconfirm answer to the
 * server. OpenInvite stores the invite, re-enables both buttons and opens the popup. Pressing
 * either button disables both buttons until Close runs, which blocks repeated submissions while a
 * request is pending. On confirmation the shared FriendsData is updated at once, and the popup
 * closes when the request observable completes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
    public class FriendRequestPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text bodyText;
        [SerializeField] private Button unconfirmButton;
        [SerializeField] private Button confirmButton;
        /// <summary>
        /// Set by OpenInvite; Confirm and Unconfirm read its Id, so OpenInvite must be called
        /// before either button is used.
        /// </summary>
        public Invite CurrentInvate { get; private set; }

        private void Awake()
        {
            unconfirmButton.OnClickAsObservable().Subscribe(_ => Unconfirm()).AddTo(this);
            confirmButton.OnClickAsObservable().Subscribe(_ => Confirm()).AddTo(this);
        }

        public void OpenInvite(Invite invite)
        {
            CurrentInvate = invite;
            bodyText.text = string.Format("{0}\n<color=\"#FFBE27\">{1}</color>", "You have a friend request from".Localize(), invite.Sender.UserName);
            UpdateInteractableButtons(true);
            Open();
        }

        private void Confirm()
        {
            // Checking only unconfirmButton is enough because UpdateInteractableButtons always
            // sets both buttons together; a click while a request is in flight returns here.
            if(!unconfirmButton.interactable)return;
            UpdateInteractableButtons(false);
            Executor.Execute<InviteStatus>(new GetFriendsСonfirmRequest(CurrentInvate.Id), true)
                .AsProcessView(WxScene.Menu)
                .Subscribe(
                    x =>
                    {
                        // Marks the invite as confirmed in the shared data immediately, without
                        // waiting for the next polling round of FriendMonitorBehaviour.
                        FriendMonitorBehaviour.FriendsData.UpdateConfirmInvate(CurrentInvate);
                        MessageControllerBehaviour.Instance.ShowDevelopMessage("Confirm " + x.Invite.SenderId);
                    },
                    ex => WxLogger.Err(ex),
                    ()=> { Close(); });
        }

        private void Unconfirm()
        {
            if(!unconfirmButton.interactable)return;
            UpdateInteractableButtons(false);
            Executor.Execute<InviteStatus>(new GetFriendsUnconfirmRequest(CurrentInvate.Id))
                .AsProcessView(WxScene.Menu)
                .Subscribe(
                    x =>
                    {
                        MessageControllerBehaviour.Instance.ShowDevelopMessage("Unconfirm " + x.Invite.SenderId);
                    },
                    ex => WxLogger.Err(ex),
                    ()=> { Close(); });
        }

        public override void Close()
        {
            // Re-enables the buttons on every close, including closes by navigation while a
            // request is pending, so the popup is not left locked for the next invite.
            UpdateInteractableButtons(true);
            base.Close();
        }

        private void UpdateInteractableButtons(bool interactable)
        {
            unconfirmButton.interactable = interactable;
            confirmButton.interactable = interactable;
        }

        }
}

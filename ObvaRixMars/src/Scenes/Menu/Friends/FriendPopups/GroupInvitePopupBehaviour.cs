/*
 * Shows an incoming party invite and reports the player's answer through an observable. Each
 * OpenIvate call creates a new subject and returns it. The Accept button, the Refuse buttons, the
 * countdown timeout, CancelInvate and any other Close each end that subject. Both close paths emit
 * one value, complete and null the subject, so a caller gets exactly one result per opening. A
 * close that came from none of the choices reports None.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
    public class GroupInvitePopupBehaviour : UiNavogationItemBehaviour
    {
        /// <summary>
        /// None is sent when the popup closes through Close without a choice having been made, for
        /// example through navigation.
        /// </summary>
        public enum PartyInvateResult
        {
            None,
            Accept,
            Refuse,
            Cancel,
            TimeOut
        }

        [SerializeField] private Text titleText;
        [SerializeField] private Text acceptText;
        [SerializeField] private Text refuseText;
        [SerializeField] private Text bodyText;
        [SerializeField] private Text friendNameText;
        [SerializeField] private TimerBehaviour timerBehaviour;
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button[] refuseButtons;
        public PartyInvite PartyReceived { get; private set; }
        /// <summary>
        /// Belongs to the current opening only and is null when no invite is pending; the null
        /// check in both close paths relies on this.
        /// </summary>
        private Subject<PartyInvateResult> invateStatusSubject;

        private void Awake()
        {
            titleText.text = "Invite to party".Localize().ToUpper();
            bodyText.text = "Invite to party sent by".Localize();
            acceptText.text = "Accept".Localize().ToUpper();
            refuseText.text = "Refuse".Localize().ToUpper();

            acceptButton.OnClickAsObservable().Subscribe(_ => CloseWithResult(PartyInvateResult.Accept)).AddTo(this);
            foreach (var refuseButton in refuseButtons)
            {
                refuseButton.OnClickAsObservable().Subscribe(_ => CloseWithResult(PartyInvateResult.Refuse)).AddTo(this);
            }
        }

        public IObservable<PartyInvateResult> OpenIvate(PartyInvite partyInvate)
        {
            // Discards any subject left from an earlier opening before a new one is created for
            // this invite.
            invateStatusSubject.DisposeSafe();
            timerBehaviour.ResetTimer();
            PartyReceived = partyInvate;
            invateStatusSubject = new Subject<PartyInvateResult>();
            friendNameText.text = partyInvate.Sender.UserName;
            // The timeout goes through CloseWithResult like a button press; if a choice was
            // already made, the subject is null and only the close runs.
            timerBehaviour.StartTimer(partyInvate.LeftTime, Strings.TimerInvate).Subscribe(_ => CloseWithResult(PartyInvateResult.TimeOut));
            Open();
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.Notification);
            // This is a plain Subject with no replay, so the caller must subscribe before a result
            // can arrive or the result is lost.
            return invateStatusSubject;
        }

        public void CancelInvate()
        {
            CloseWithResult(PartyInvateResult.Cancel);
        }

        private void CloseWithResult(PartyInvateResult result)
        {
            // The result is emitted and the subject nulled before Close runs, so the None branch
            // in Close finds nothing left to emit. For example, Accept yields Accept and
            // completion, never None.
            if (invateStatusSubject != null)
            {
                invateStatusSubject.OnNext(result);
                invateStatusSubject.OnCompleted();
                invateStatusSubject.DisposeSafe();
                invateStatusSubject = null;
            }
            Close();
            // Cleared after Close, so PartyReceived can still be read during the close itself.
            PartyReceived = null;
        }

        public override void Close()
        {
            // Reached with a live subject only when the popup is closed from outside
            // CloseWithResult, and such a close reports None.
            if (invateStatusSubject != null)
            {
                invateStatusSubject.OnNext(PartyInvateResult.None);
                invateStatusSubject.OnCompleted();
                invateStatusSubject.DisposeSafe();
                invateStatusSubject = null;
            }
            base.Close();
        }
    }
}

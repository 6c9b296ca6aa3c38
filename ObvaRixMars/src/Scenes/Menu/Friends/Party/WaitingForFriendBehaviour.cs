/*
 * Shows a waiting dialog after a party invite is sent and reports how the wait ends. WaitForParty
 * stores the invite and the friend, starts polling the invite and opens the dialog. Once the
 * friend accepts and a party id appears, polling switches to the party until it has a match id.
 * That party is emitted once on the returned observable, while denial, cancellation, expiry, a
 * request error or the cancel button emit null instead. FinishWaiting is the shared exit that
 * stops polling, completes the subject and closes the dialog.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using _ = ObvaRix.Mars.Util._;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Party
{
    public class WaitingForFriendBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Text bodyText;
        [SerializeField] private Text temerText;
        [SerializeField] private Button cancelButton;

        /// <summary>
        /// Each poll is scheduled this long after the previous reply rather than on a fixed clock,
        /// so a slow reply delays the next poll.
        /// </summary>
        private static readonly TimeSpan LoopPartyInvateUpdatingTime = TimeSpan.FromMilliseconds(1000);
        private static readonly TimeSpan LoopPartyUpdatingTime = TimeSpan.FromMilliseconds(1000);
        private IDisposable updatingInvateParty;
        private IDisposable updatingParty;
        private Subject<PartyObject> waitSubject;
        private SimplePartyInvate partyInvate;
        private PlayerMetaDataDef currentFriend;
        /// <summary>
        /// Holds the cancel request so FinishWaiting can drop it.
        /// </summary>
        private IDisposable disposable;

        private void Awake()
        {
            cancelButton.OnClickAsObservable().Subscribe(_ => CancelWaiting()).AddTo(this);
        }

        public IObservable<PartyObject> WaitForParty(SimplePartyInvate party, PlayerMetaDataDef friend)
        {
            partyInvate = party;
            currentFriend = friend;

            waitSubject = new Subject<PartyObject>();
            UpdateView(partyInvate);
            LoopInvatePartyUpdating();

            Open();
            return waitSubject;
        }

        private void UpdateView(SimplePartyInvate party)
        {
            if(currentFriend != null && party != null)
            {
                titleText.text = _.GetString("Party invate").ToUpper();

                bodyText.text = string.Format(_.GetString("Waiting for {0} to accept invitation"), string.Format("<color=\"#FFBE27\">{0}</color>", currentFriend.UserName));
                // The timer text refreshes only when a poll returns, showing the server's
                // remaining time.
                temerText.text = Strings.TimerInvate(party.LeftTime);
            }
        }

        private void UpdatedParty(SimplePartyInvate partyInvite)
        {
            UpdateView(partyInvite);
            
            if (waitSubject != null)
            {
                // Example: an invite with IsAccept true, an empty PartyId, neither denied nor
                // canceled and a LeftTime of 5000 matches the empty branch and waits for the next
                // poll; once LeftTime reaches 0 it falls through and ends with null.
                if (partyInvite == null)
                {
                    FinishWaiting(null);
                }
                else if (partyInvite.IsAccept && !string.IsNullOrEmpty(partyInvite.PartyId))
                {
                    LoopPartyUpdating(partyInvite.PartyId);
                    WxLogger.Info("Find Party " + partyInvite.PartyId);
                }
                else if (!partyInvite.IsDenied && !partyInvite.IsCanceled && partyInvite.LeftTime > 0)
                {
                }
                else
                {
                    FinishWaiting(null);
                }
            }
        }

        private void CancelWaiting()
        {
            // The dialog closes only after the server confirms the deletion; a failed request is
            // logged and the dialog stays open.
            disposable = new DeletePartyInvitesRequest(partyInvate.Id)
                       .Execute(false)
                       .Subscribe(x =>
                        {
                            FinishWaiting(null);
                        }, 
                            ex => WxLogger.Err(ex));
        }

        private void LoopPartyUpdating(string partyId)
        {
            // Invite polling is stopped here so that only the party is polled from now on.
            updatingInvateParty.DisposeSafe();
            updatingParty.DisposeSafe();
            updatingParty = new GetPartyRequest(partyId)
                           .Execute(false)
                           .Subscribe(x =>
                            {
                                // With no match yet, the same party is polled again after the
                                // interval.
                                if (x.Party.MatchId.IsNullOrEmpty())
                                {
                                    updatingParty.DisposeSafe();
                                    updatingParty = Observable.Timer(LoopPartyUpdatingTime).Subscribe(_ => LoopPartyUpdating(partyId));
                                }
                                else
                                {
                                    WxLogger.Info("Find party.MatchId " + x.Party.MatchId);
                                    FinishWaiting(x.Party);
                                }
                            }, ex => {
                                    WxLogger.Err(ex);
                                    FinishWaiting(null);
                                });
        }

        private void LoopInvatePartyUpdating()
        {
            // FinishWaiting clears partyInvate, so an invite poll scheduled before the wait ended
            // stops here.
            if (partyInvate == null)
            {
                return;
            }

            updatingInvateParty.DisposeSafe();
            // The next invite poll is scheduled from the completion handler, so an error ends the
            // loop along with the waiting.
            updatingInvateParty = new GetInviteRequest(partyInvate.Id)
                           .Execute(false)
                           .Subscribe(x => UpdatedParty(x.Invite),
                                ex =>
                                {
                                    WxLogger.Err(ex);
                                    FinishWaiting(null);
                                },
                                () =>
                                {
                                    updatingInvateParty.DisposeSafe();
                                    updatingInvateParty = Observable.Timer(LoopPartyInvateUpdatingTime).Subscribe(_ => LoopInvatePartyUpdating());
                                });
        }

        private void FinishWaiting(PartyObject partyObject)
        {
            // Stops party polling and any pending cancel request before the result is emitted.
            updatingParty.DisposeSafe();
            disposable.DisposeSafe();

            waitSubject.OnNext(partyObject);
            waitSubject.OnCompleted();
            Close();

            currentFriend = null;
            partyInvate = null;
        }
    }
}

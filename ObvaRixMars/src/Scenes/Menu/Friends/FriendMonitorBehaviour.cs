/*
 * Keeps the shared FriendsData current by polling the server with three independent request loops:
 * friends, invites and party invites. Each loop runs its request, passes each result to
 * FriendsData.UpdateValue, then schedules itself again after a timer, whether the request
 * completed or failed. Each loop keeps one disposable that is either the in-flight request or the
 * pending timer, so StopLoop halts it at any stage. WaitingForGroup pauses all polling while a
 * party wait runs and restarts it only when that wait yields null or errors.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    public class FriendMonitorBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Each interval is the pause after a request ends before the next one starts, not a fixed
        /// period, so one cycle lasts the request time plus 2 s.
        /// </summary>
        private static readonly TimeSpan LoopFriendTime = TimeSpan.FromMilliseconds(2000);
        private static readonly TimeSpan LoopInvitesTime = TimeSpan.FromMilliseconds(2000);
        private static readonly TimeSpan LoopPartyInviteTime = TimeSpan.FromMilliseconds(2000);
        /// <summary>
        /// Static so that popups can update it directly without going through Instance;
        /// FriendRequestPopupBehaviour calls UpdateConfirmInvate on it.
        /// </summary>
        public static readonly FriendsData FriendsData = new FriendsData();
        public static FriendMonitorBehaviour Instance { get; private set; }
        [SerializeField] private WaitingForFriendBehaviour partyWaiterBehaviour;
        private IDisposable loopFriends;
        private IDisposable loopInvites;
        private IDisposable loopParties;
        [UsedImplicitly]
        private void Awake()
        {
            // The most recently awakened instance replaces any earlier one.
            Instance = this;
            FriendsData.Init();
        }
        [UsedImplicitly]
        private void Start()
        {
            StartLoop();
        }
        [UsedImplicitly]
        private void OnDisable()
        {
            // Nothing here restarts polling on re-enable, so after OnDisable the loops run again
            // only through an explicit StartLoop call.
            StopLoop();
        }
        public void StartLoop()
        {
            // Each Loop method first disposes its own previous subscription, so calling StartLoop
            // while loops are running replaces them rather than doubling the polling.
            LoopFriendsUpdating();
            LoopInvitesUpdating();
            LoopPartyUpdating();
        }
        public void StopLoop()
        {
            loopFriends.DisposeSafe();
            loopInvites.DisposeSafe();
            loopParties.DisposeSafe();
        }
        public void WaitingForGroup(SimplePartyInvate party, PlayerMetaDataDef friend)
        {
            // Polling stays paused for the whole wait. A null party or an error restarts it. A
            // non-null party leaves it stopped, and a non-empty MatchId hands off to the coop
            // match search.
            StopLoop();
            partyWaiterBehaviour.WaitForParty(party, friend).Subscribe( updatedParty =>
                {
                    if (updatedParty == null)
                    {
                        StartLoop();
                        return;
                    }
                    if (!updatedParty.MatchId.IsNullOrEmpty())
                    {
                        SearchMatchBehaviour.Instance.SearchCoopMatch(updatedParty.MatchId);
                    }
                },
                (ex) =>
                {
                    WxLogger.Err(ex);
                    StartLoop();
                });
        }


        private void LoopFriendsUpdating()
        {
            // Replaces whatever this loop held, the running request or the pending timer, so only
            // one chain per loop is alive at a time.
            loopFriends.DisposeSafe();
            loopFriends =
                Executor.Execute<GetFriends>(new GetFriendsRequest())
                    .Subscribe(
                        x =>
                        {
                            FriendsData.UpdateValue(x);
                        },
                        ex =>
                        {
                            // A failed request is logged and retried after the same delay; only
                            // StopLoop ends the loop.
                            WxLogger.Err(ex);
                            loopFriends.DisposeSafe();
                            loopFriends = Observable.Timer(LoopFriendTime).Subscribe(_ => LoopFriendsUpdating());
                        },
                        () =>
                        {
                            // A successful completion schedules the next round the same way, so
                            // the loop continues until disposed.
                            loopFriends.DisposeSafe();
                            loopFriends = Observable.Timer(LoopFriendTime).Subscribe(_ => LoopFriendsUpdating());
                        });
        }
        private void LoopInvitesUpdating()
        {
            // Follows the same dispose, request and reschedule cycle as LoopFriendsUpdating, with
            // the Invites result sent to its own UpdateValue overload.
            loopInvites.DisposeSafe();
            loopInvites =
                Executor.Execute<Invites>(new GetFriendsInvitesRequest())
                    .Subscribe(
                        x =>
                        {
                            FriendsData.UpdateValue(x);
                        },
                        ex =>
                        {
                            WxLogger.Err(ex);
                            loopInvites.DisposeSafe();
                            loopInvites = Observable.Timer(LoopInvitesTime).Subscribe(_ => LoopInvitesUpdating());
                        },
                        () =>
                        {
                            loopInvites.DisposeSafe();
                            loopInvites = Observable.Timer(LoopInvitesTime).Subscribe(_ => LoopInvitesUpdating());
                        });
        }
        private void LoopPartyUpdating()
        {
            // Follows the same cycle again, for PartyInvates, and keeps its own disposable so that
            // it can be stopped independently.
            loopParties.DisposeSafe();
            loopParties =
                Executor.Execute<PartyInvates>(new GetPartyInvitesRequest())
                    .Subscribe(
                        x =>
                        {
                            FriendsData.UpdateValue(x);
                        },
                        ex =>
                        {
                            WxLogger.Err(ex);
                            loopParties.DisposeSafe();
                            loopParties = Observable.Timer(LoopPartyInviteTime).Subscribe(_ => LoopPartyUpdating());
                        },
                        () =>
                        {
                            loopParties.DisposeSafe();
                            loopParties = Observable.Timer(LoopPartyInviteTime).Subscribe(_ => LoopPartyUpdating());
                        });
        }
    }
}

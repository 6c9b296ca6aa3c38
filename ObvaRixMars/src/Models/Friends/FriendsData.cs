/*
 * Holds the friend list, the sent and received friend invites and the sent and received party
 * invites as arrays, and turns each replacement of an array into property-change notifications and
 * observable events. Server data comes in through the UpdateValue overloads and the UpdateXxx
 * helpers, which build a new array and assign it through a private setter. The setter compares the
 * old and new arrays and pushes added, removed or rejected items to subjects. The friend and
 * friend-invite setters persist their arrays to PrefsStorage, and Init restores them; the
 * party-invite setters do not persist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UniRx.Async;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Friends
{
    public class FriendsData : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Each subject is exposed below only as an IObservable, and only the property setters and
        /// the reject callback push into them.
        /// </summary>
        readonly Subject<PlayerMetaDataDef> newFriendSubject = new Subject<PlayerMetaDataDef>();
        readonly Subject<Invite> newGettingInvitesSubject = new Subject<Invite>();
        readonly Subject<Invite> newRejectInvitesSubject = new Subject<Invite>();
        readonly Subject<PartyInvite> newPartyInviteSubject = new Subject<PartyInvite>();
        readonly Subject<PartyInvite> removedPartyInviteSubject = new Subject<PartyInvite>();


        PlayerMetaDataDef[] friends;

        public PlayerMetaDataDef[] Friends {
            get => friends;
            private set {
                // Compares references only, so an array with equal contents still goes through
                // notification and saving, but reassigning the same instance does nothing.
                if( value == friends ) return;
                var oldFriends = friends;
                friends = value;

                // Emits only when both arrays are non-null and their counts differ, so the first
                // load from null reports no new friends.
                CheckNewValues( oldFriends, value, newFriendSubject );

                OnPropertyChanged( nameof(Friends) );
                // Saves all three persisted arrays, not just Friends.
                SaveStatus();
            }
        }

        Invite[] sendInvites;

        public Invite[] SendInvites {
            get => sendInvites;
            private set {
                if( value == sendInvites ) return;

                var oldInvited = sendInvites;
                sendInvites = value;

                // The invites that disappeared are not reported now but after the next Friends
                // change, once it is known whether their recipients became friends.
                CheckRejectInvates( oldInvited, value, newRejectInvitesSubject );

                OnPropertyChanged( nameof(SendInvites) );
                SaveStatus();
            }
        }

        Invite[] getInvites;

        public Invite[] GetInvites {
            get => getInvites;
            private set {
                if( value == getInvites ) return;
                var oldGettingInvites = getInvites;
                getInvites = value;

                // A decline shrinks the count but Except finds nothing new, so only genuinely
                // added invites reach NewGettingInvites.
                CheckNewValues( oldGettingInvites, value, newGettingInvitesSubject );

                OnPropertyChanged( nameof(GetInvites) );
                SaveStatus();
            }
        }

        PartyInvite[] getPartyInvites;

        public PartyInvite[] GetPartyInvites {
            get => getPartyInvites;
            private set {
                if( value == getPartyInvites ) return;

                var oldGettingInvites = getPartyInvites;
                getPartyInvites = value;

                // Called twice with the arguments swapped: first for invites present now but not
                // before (new), then for invites present before but not now (removed). Example:
                // old [A,B], new [B,C] emits C as new and A as removed. From null to [A], A is new
                // and nothing is removed; from [A,B] to null, nothing is new and both are removed.
                CheckPartyInvates( oldGettingInvites, value, newPartyInviteSubject );
                CheckPartyInvates( value, oldGettingInvites, removedPartyInviteSubject );

                // No SaveStatus call, so party invites live only in memory.
                OnPropertyChanged( nameof(GetPartyInvites) );
            }
        }

        PartyInvite[] sendPartyInvites;
        public PartyInvite[] SendPartyInvites {
            get => sendPartyInvites;
            private set {
                if( value == sendPartyInvites ) return;

                sendPartyInvites = value;

                // Sent party invites raise only a property change, with no item events.
                OnPropertyChanged( nameof(SendPartyInvites) );
            }
        }

        public IObservable<PlayerMetaDataDef> NewFriend => newFriendSubject;

        public IObservable<Invite> NewGettingInvites => newGettingInvitesSubject;

        public IObservable<Invite> NewRejectInvites => newRejectInvitesSubject;

        public IObservable<PartyInvite> NewPartyInvites => newPartyInviteSubject;

        public IObservable<PartyInvite> RemovedParty => removedPartyInviteSubject;

        /// <summary>
        /// Writes the backing fields directly, so a restore fires no events or notifications and
        /// does not re-save. Leaves the fields as they are when nothing was saved.
        /// </summary>
        public void Init() {
            var savedFriendStatus = PrefsStorage.Instance.FriendStatus;
            if( savedFriendStatus != null ) {
                friends = savedFriendStatus.Friends;
                sendInvites = savedFriendStatus.SendInvites;
                getInvites = savedFriendStatus.GetInvites;
            }
        }

        public void UpdateValue( GetFriends getFriends ) {
            // Sorts by IsOnline first, then by UserName within each group. ToArray always yields a
            // new array, so the setter runs on every call.
            Friends = getFriends.Friends.OrderBy( x => x.IsOnline ).ThenBy( x => x.UserName ).ToArray();
        }

        public void UpdateValue( Invites invites ) {
            var canceledSend = invites.SendInvites.Where( x => x.IsCanceled ).ToArray();
            // Canceled invites are first removed from the current field without going through the
            // setter. The setter's old array then no longer holds them, so they cannot be reported
            // as rejected. Example: old [A,B] with A canceled gives field [B] and then new [B], so
            // nothing is rejected.
            if( sendInvites != null && canceledSend.Length > 0 ) {
                // Entries that are null are kept; only entries whose Id matches a canceled invite
                // are dropped.
                sendInvites = sendInvites.Where( x => x == null || !canceledSend.Any( c => Equals( c.Id, x.Id ) ) ).ToArray();
            }
            SendInvites = invites.SendInvites.Where( x => !x.IsCanceled ).ToArray();
            GetInvites = invites.GetInvites.Where( x => !x.IsCanceled ).ToArray();
        }

        public void UpdateValue( PartyInvates invites ) {
            SendPartyInvites = invites.SendInvites.Where( x => !x.IsCanceled ).ToArray();
            GetPartyInvites = invites.GetInvites.Where( x => !x.IsCanceled ).ToArray();
        }

        /// <summary>
        /// Clears the saved status and the three persisted arrays without raising notifications or
        /// events; party invites are left as they are.
        /// </summary>
        public void ClearStatus() {
            PrefsStorage.Instance.FriendStatus = null;
            friends = null;
            sendInvites = null;
            getInvites = null;
        }

        /// <summary>
        /// Removes the friend whose PlayerId matches. The count drops but Except yields nothing, so
        /// NewFriend stays silent while notification and saving still run.
        /// </summary>
        public void UpdateValue( [CanBeNull] DeletedFriend deletedFriend ) {
            if( deletedFriend == null || deletedFriend.FriendRemoved == null || Friends == null ) {
                return;
            }
            var updatedFriends = Friends.ToList();
            var available = Friends.FirstOrDefault( x => x != null && Equals( x.PlayerId, deletedFriend.FriendRemoved.PlayerId ) );
            updatedFriends.Remove( available );
            this.Friends = updatedFriends.ToArray();
        }

        public void UpdateDeleteInvate( [CanBeNull] InviteStatus deletedInvite ) {
            if( deletedInvite == null || deletedInvite.Invite == null || SendInvites == null ) {
                return;
            }
            var updatedInvites = SendInvites.ToList();
            var removedInvate = SendInvites.FirstOrDefault( x => x != null && Equals( x.Id, deletedInvite.Invite.Id ) );
            updatedInvites.Remove( removedInvate );
            // Going through the setter makes the removed invite a reject candidate, settled at the
            // next Friends change.
            SendInvites = updatedInvites.ToArray();
        }

        public void UpdateDeclineInvate( [CanBeNull] Invite deletedInvite ) {
            if( deletedInvite == null || GetInvites == null ) {
                return;
            }

            var updatedInvites = GetInvites.ToList();
            var removedInvate = GetInvites.FirstOrDefault( x => x != null && Equals( x.Id, deletedInvite.Id ) );
            updatedInvites.Remove( removedInvate );
            GetInvites = updatedInvites.ToArray();
        }

        /// <summary>
        /// Appends the sender without re-sorting or checking for duplicates. The count grows by
        /// one, so CheckNewValues passes the sender to NewFriend unless an equal element is already
        /// in the old array.
        /// </summary>
        public void UpdateConfirmInvate( [CanBeNull] Invite confirmInvate ) {
            if( confirmInvate == null || confirmInvate.Sender == null || Friends == null ) {
                return;
            }

            var updatedFriends = Friends.ToList();
            updatedFriends.Add( confirmInvate.Sender );
            Friends = updatedFriends.ToArray();
        }

        public void UpdateUnconfirmPartyInvate( [CanBeNull] SimplePartyInvate partyInvite ) {
            if( partyInvite == null || GetPartyInvites == null ) {
                return;
            }

            var updatedInvites = GetPartyInvites.ToList();
            // Entries must be non-null here, because Id is read without a null check.
            var removedInvate = updatedInvites.FirstOrDefault( x => x.Id.Equals( partyInvite.Id ) );
            // Assigns only when a match is found; the setter then reports the removed invite
            // through RemovedParty.
            if( removedInvate != null ) {
                updatedInvites.Remove( removedInvate );
                GetPartyInvites = updatedInvites.ToArray();
            }
        }

        /// <summary>
        /// Emits each item of newValue that is absent from old, using PartyInvite's Id-based
        /// Equals. A null old array means every item is emitted, and a null newValue means nothing
        /// is.
        /// </summary>
        void CheckPartyInvates( PartyInvite[] old, PartyInvite[] newValue, IObserver<PartyInvite> subject ) {
            if( newValue == null ) {
                return;
            }

            var newItems = newValue;
            if( old != null ) {
                newItems = newItems.Except( old ).ToArray();
            }

            foreach( var invate in newItems ) {
                subject.OnNext( invate );
            }
        }

        void CheckRejectInvates( Invite[] invited, Invite[] newValue, IObserver<Invite> subject ) {
            if( invited != null && newValue != null ) {
                // Rejected means in the old sent list, missing from the new one, and not marked
                // canceled.
                var rejected = invited.Except( newValue ).Where( x => !x.IsCanceled ).ToArray();
                // Declared before the assignment so the callback can dispose its own subscription.
                IDisposable watingNextUpdateFriend = null;
                watingNextUpdateFriend = this.OnPropertyChanges( x => x.Friends, x => x.Friends )
                                             .Subscribe( updatedFriends => {
                                                 // An invite whose recipient is now in the friend
                                                 // list counts as accepted and is not emitted.
                                                 var newRejectedInvites = rejected.Where( x => updatedFriends.All( p => !p.PlayerId.Equals( x.Recipient.PlayerId ) ) );
                                                 foreach( var rejectedInvite in newRejectedInvites ) {
                                                     subject.OnNext( rejectedInvite );
                                                 }
                                                 // Listens for a single Friends update and then
                                                 // unsubscribes.
                                                 watingNextUpdateFriend.DisposeSafe();
                                             } );
            }
        }

        /// <summary>
        /// Runs only when both arrays are non-null and their counts differ, then emits the items of
        /// newValue that are not in old. Example: old [A], new [A,B] emits B. Old [A,B], new [A,C]
        /// has the same count and emits nothing.
        /// </summary>
        static void CheckNewValues<T>( ICollection<T> old, ICollection<T> newValue, IObserver<T> subject ) {
            if( old != null && newValue != null ) {
                if( old.Count != newValue.Count ) {
                    var newItems = newValue.Except( old ).ToArray();
                    foreach( var newItem in newItems ) {
                        subject.OnNext( newItem );
                    }
                }
            }
        }

        void SaveStatus() {
            // Replaces the stored status with a new snapshot that references the current arrays.
            PrefsStorage.Instance.FriendStatus = new FriendStatus() {
                Friends = friends,
                SendInvites = sendInvites,
                GetInvites = getInvites
            };
        }
    }
}

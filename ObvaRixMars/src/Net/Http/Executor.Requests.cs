/*
 * Gives each of these request types its own Execute extension. A caller writes request.Execute()
 * and gets a typed stream instead of raw bytes: the more specific parameter type wins over the
 * ResponseWrapper overload that takes BaseHttpRequest. Each overload forwards to the generic
 * Execute<T>, which sends the request and parses the answer's bytes into the named type.
 */
using System;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Net.Http.Requests.DailyRewards;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard;
using ObvaRix.Mars.Net.Http.Requests.Quests;

namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// The requests that are sent without naming their answer's type: each answer is read into
    /// the type that its request's [Emits] names.
    /// </summary>
    public static partial class Executor
    {
        /// <summary>
        /// errorWithPopup is passed through unchanged. When it is true, a failure is also shown in
        /// an error popup in the active scene, and the stream still ends with that error.
        /// </summary>
        public static IObservable<DailyRewardsDef> Execute(this GetDailyRewards request, bool errorWithPopup = false)
            => Execute<DailyRewardsDef>(request, errorWithPopup);

        public static IObservable<UseGiftDef> Execute(this GetUseRevard request, bool errorWithPopup = false)
            => Execute<UseGiftDef>(request, errorWithPopup);

        public static IObservable<TwistWheelDef> Execute(this GetTwistWheel request, bool errorWithPopup = false)
            => Execute<TwistWheelDef>(request, errorWithPopup);

        /// <summary>
        /// As with every overload here, nothing is sent until the stream is subscribed. Each
        /// subscription sends the request again, so subscribing twice makes two calls to the
        /// server.
        /// </summary>
        public static IObservable<TwistWheelReward> Execute(this PostWheelReward request, bool errorWithPopup = false)
            => Execute<TwistWheelReward>(request, errorWithPopup);

        public static IObservable<PlayerNickNameUpdatedDef> Execute(this PutPlayerNicknameRequest request, bool errorWithPopup = false)
            => Execute<PlayerNickNameUpdatedDef>(request, errorWithPopup);

        public static IObservable<LeaderboardPlayersDef> Execute(this GetLeaderboardPlayer request, bool errorWithPopup = false)
            => Execute<LeaderboardPlayersDef>(request, errorWithPopup);

        public static IObservable<PlayerPositionDef> Execute(this GetLeaderboardPosition request, bool errorWithPopup = false)
            => Execute<PlayerPositionDef>(request, errorWithPopup);

        public static IObservable<QuestsDataDef> Execute(this GetQuestsRequest request, bool errorWithPopup = false)
            => Execute<QuestsDataDef>(request, errorWithPopup);

        public static IObservable<QuestRevard> Execute(this GetQuestRevard request, bool errorWithPopup = false)
            => Execute<QuestRevard>(request, errorWithPopup);

        public static IObservable<InviteResult> Execute(this GetFriendsInvitePlayerRequest request, bool errorWithPopup = false)
            => Execute<InviteResult>(request, errorWithPopup);

        /// <summary>
        /// Confirm and unconfirm share InviteStatus as their answer type; the parse depends only on
        /// T, so both answer bodies are read into that shape.
        /// </summary>
        public static IObservable<InviteStatus> Execute(this GetFriendsСonfirmRequest request, bool errorWithPopup = false)
            => Execute<InviteStatus>(request, errorWithPopup);

        public static IObservable<InviteStatus> Execute(this GetFriendsUnconfirmRequest request, bool errorWithPopup = false)
            => Execute<InviteStatus>(request, errorWithPopup);

        public static IObservable<SimplePartyInvate> Execute(this GetPartyInvitesUnconfirmRequest request, bool errorWithPopup = false)
            => Execute<SimplePartyInvate>(request, errorWithPopup);

        /// <summary>
        /// An error status reaches the subscriber as an HttpException on the error path, never as
        /// an empty PartyInvite.
        /// </summary>
        public static IObservable<PartyInvite> Execute(this DeletePartyInvitesRequest request, bool errorWithPopup = false)
            => Execute<PartyInvite>(request, errorWithPopup);

        public static IObservable<InvateStatus> Execute(this GetInviteRequest request, bool errorWithPopup = false)
            => Execute<InvateStatus>(request, errorWithPopup);

        /// <summary>
        /// The answer is handed on on the main thread, so subscribers can work with Unity objects
        /// directly.
        /// </summary>
        public static IObservable<PartyStatus> Execute(this GetPartyRequest request, bool errorWithPopup = false)
            => Execute<PartyStatus>(request, errorWithPopup);
    }
}

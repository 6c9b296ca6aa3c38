using System;
using System.Text;
using UniRx;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Net.Http.Requests.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using EngineJson = ObvaRix.Mars.Engine.Models.Json;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    /// <summary>
    /// Matchmaking. A search asks the server for a match (/match/find, with the developer
    /// settings' values where they are set), polls its state (/match/state) until it is ready,
    /// starts it (/match/start answers the hive) and takes the mode's settings (/settings). One
    /// search runs at a time; cancelling it leaves the match (match/leave).
    /// </summary>
    public class SearchMatchManager
    {
        public enum SearchState
        {
            None,
            WaitMatch,
            StartMatch
        }

        /// <summary>
        /// The match state that the server answers once the match is full or its wait is over;
        /// "wait" means still gathering, anything else means no match was found.
        /// </summary>
        private const string ReadyState = "ready";
        private const string WaitState = "wait";
        private static readonly TimeSpan PollTime = TimeSpan.FromSeconds(1);

        private readonly Subject<SearchState> searchingStateSubject = new Subject<SearchState>();
        private IObserver<HiveResult> searching;
        private IDisposable running;
        private string matchId;

        public static SearchMatchManager Instance { get; } = new SearchMatchManager();

        public SearchState SearchingState { get; private set; }

        public IObservable<SearchState> SearchingStateObservable => searchingStateSubject;

        public MatchMode FindingMatchMode { get; private set; }

        public IObservable<HiveResult> FindMach(MatchMode mode)
        {
            return Search(mode, () => FindMatchId(mode, null));
        }

        /// <summary>
        /// Accepts the party invite and searches a duo match for the party.
        /// </summary>
        public IObservable<HiveResult> FindMach(PartyInvite party)
        {
            return Search(MatchMode.Duo, () => Executor.Execute<PartyStatus>(new GetPartyConfirmRequest(party.Id))
                .SelectMany(status => FindMatchId(MatchMode.Duo, status.Party.Id)));
        }

        /// <summary>
        /// Joins a match that a party member's search found.
        /// </summary>
        public IObservable<HiveResult> WaitSearchingMatch(string id)
        {
            return Search(MatchMode.Duo, () => Observable.Return(id));
        }

        /// <summary>
        /// Leaves the match being searched; the search then ends with
        /// CanceledSearchingMatchException.
        /// </summary>
        public IObservable<Unit> CancelSearchGame()
        {
            var leaving = matchId == null
                ? Observable.ReturnUnit()
                : Executor.Execute(new DeleteMatchLeaveRequest(matchId)).Select(_ => Unit.Default);
            return leaving.Select(x =>
            {
                var observer = searching;
                observer?.OnError(new CanceledSearchingMatchException());
                Finish();
                return x;
            });
        }

        private IObservable<HiveResult> Search(MatchMode mode, Func<IObservable<string>> findMatchId)
        {
            return Observable.Create<HiveResult>(observer =>
            {
                Finish();
                searching = observer;
                FindingMatchMode = mode;
                SetState(SearchState.WaitMatch);
                running = findMatchId()
                    .SelectMany(id =>
                    {
                        matchId = id;
                        return WaitReady(id);
                    })
                    .SelectMany(StartMatch)
                    .Subscribe(result =>
                    {
                        // The state goes back to None only after the result, as its listeners
                        // drop the search.
                        observer.OnNext(result);
                        observer.OnCompleted();
                        if (searching == observer) Finish();
                    }, ex =>
                    {
                        observer.OnError(ex);
                        if (searching == observer) Finish();
                    });
                return Disposable.Create(() =>
                {
                    if (searching == observer) Finish();
                });
            });
        }

        private static IObservable<string> FindMatchId(MatchMode mode, string partyId)
        {
            var storage = SimpleStorage.Instance;
            var request = new GetFindMatchRequest(storage.DeveloperDropTime, storage.DeveloperQueueTime,
                storage.DeveloperMatchTime, storage.DeveloperDummiesCount, storage.DeveloperMaxPlayers,
                storage.DeveloperMinPlayers, mode, partyId);
            return Executor.Execute(request).Select(response =>
            {
                var id = response.IsEmpty() ? null : Encoding.UTF8.GetString(response.Bytes).Trim();
                if (id.IsNullOrEmpty())
                {
                    throw new MatchCantFoundException();
                }

                return id;
            });
        }

        private static IObservable<string> WaitReady(string id)
        {
            return Executor.Execute(new GetReadyMatchRequest(id)).SelectMany(response =>
            {
                var state = response.IsEmpty() ? null : Encoding.UTF8.GetString(response.Bytes).Trim();
                if (state == ReadyState)
                {
                    return Observable.Return(id);
                }

                if (state != WaitState)
                {
                    throw new MatchCantFoundException();
                }

                return Observable.Timer(PollTime).SelectMany(_ => WaitReady(id));
            });
        }

        private IObservable<HiveResult> StartMatch(string id)
        {
            SetState(SearchState.StartMatch);
            var mode = FindingMatchMode;
            return Executor.Execute(new GetStartMatchRequest(id))
                .Select(response => EngineJson.FromJson<Engine.Models.Hive>(response.Bytes))
                .SelectMany(hive => Executor.Execute(new GetSettingsRequest(mode))
                    .Select(response => new HiveResult(hive, EngineJson.FromJson<SettingsDef>(response.Bytes))));
        }

        private void Finish()
        {
            running.DisposeSafe();
            running = null;
            searching = null;
            matchId = null;
            SetState(SearchState.None);
        }

        private void SetState(SearchState state)
        {
            if (SearchingState == state) return;
            SearchingState = state;
            searchingStateSubject.OnNext(state);
        }
    }
}

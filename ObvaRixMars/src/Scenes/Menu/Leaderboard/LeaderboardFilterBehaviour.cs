/*
 * Loads the leaderboard for the filter whose toggle is switched on and publishes it through
 * LeaderboardItems. A selection first pushes an empty array, then asks the server for the current
 * player's position. It then requests a window of rows around that position, plus the top leaders
 * when the window does not reach the top. GetFinishedLiderBoard merges these into leaders, a null
 * gap marker and the few rows just above the player. The merged rows are appended to the shared
 * items list, which is published again as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    /// <summary>
    /// Управление фильтром лидерборда.
    /// </summary>
    public class LeaderboardFilterBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Тип фильтра.
        /// </summary>
        public enum FilterType
        {
            /// <summary>
            /// Мировой рейтинг.
            /// </summary>
            World,
            /// <summary>
            /// Рейтинг по стране.
            /// </summary>
            Country,
            /// <summary>
            /// Еженедельный рейтинг.
            /// </summary>
            Weekly
        }

        /// <summary>
        /// Number of top rows placed at the head of the merged list.
        /// </summary>
        private const int FirstLeaderCount = 30;
        /// <summary>
        /// Number of rows kept above the player's own row in the lower block.
        /// </summary>
        private const int PrevusPlayersCount = 4;
        /// <summary>
        /// Параметр для групового рейтинга.
        /// </summary>
        public const string WeeklyPeriodParam = "weekRatingPoints";
        /// <summary>
        /// Half-width of the row window requested around the player's position.
        /// </summary>
        private const int SafeIndent = 50;
        [SerializeField]
        private LeaderBoardFilterToggleBehaviour[] toggles;

        /// <summary>
        /// Подписка для позиций лидерборда.
        /// </summary>
        public IObservable<LeaderboardPlayerDef[]> LeaderboardItems { get { return leaderboardItemsSubject; } }

        /// <summary>
        /// Emits a fresh array copy of items on every change, so subscribers never hold the mutable
        /// list itself.
        /// </summary>
        readonly Subject<LeaderboardPlayerDef[]> leaderboardItemsSubject = new Subject<LeaderboardPlayerDef[]>();
        readonly List<LeaderboardPlayerDef> items = new List<LeaderboardPlayerDef>();

        private void Awake()
        {
            foreach (var toggle in toggles)
            {
                if (null != toggle && null != toggle.FiterTogle)
                {
                    // Copied into a local so each subscription's lambda refers to its own toggle's
                    // FilterType.
                    var localTogle = toggle;
                    toggle.FiterTogle.OnValueChangedAsObservable().Where(x => x).Subscribe(_ => UpdateFilter(localTogle.FilterType));
                }
            }
        }

        // смена фильтра лидерборда
        private void UpdateFilter(FilterType filter)
        {
            // Clearing and publishing the empty array lets the view drop the old filter's rows
            // before the requests for the new one come back.
            items.Clear();
            leaderboardItemsSubject.OnNext(items.ToArray());
            // The position request runs first because its result decides which range GetList asks
            // for. Errors raised in the chain are passed to WxLogger.Err.
            GetStartPosition(filter).SelectMany(x => GetList(filter, x))
                .AsProcessView(WxScene.Menu)
                .Subscribe(x =>
                {
                    items.AddRange(x);
                    leaderboardItemsSubject.OnNext(items.ToArray());
                }, ex => WxLogger.Err(ex));
        }

        // позиции лидеров и тек. пользователя
        private IObservable<LeaderboardPlayerDef[]> GetList(FilterType filter, int playerPosition)
        {
            // Logs the filter and position each time a list is built, before its requests are
            // issued.
            AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.OpenLeaderboard, new Dictionary<string, object>
            {
                { AnalyticDataNames.LeaderboardType.ToString(), filter.ToString() },
                { AnalyticDataNames.LeaderboardPosition.ToString(), playerPosition }
            });
            IObservable<LeaderboardPlayerDef[]> response;
            // Example: position 120 gives a window from 70 to 170. Position 20 clamps the start to
            // 0 and gives 0 to 70.
            var startPositionIndx = Math.Max(0, playerPosition - SafeIndent);
            var finishPositionIndx = playerPosition + SafeIndent;
            // When the window already starts at the top, one request covers both the leaders and
            // the player's rows, so no separate leaders request is made.
            if (startPositionIndx == 0)
            {
                response = GetleaderboadrRequest(filter, 0, finishPositionIndx).Select(x => GetFinishedLiderBoard(x));
            }
            else
            {
                //присоединение первых лидеров к текущему списку
                response = GetleaderboadrRequest(filter, startPositionIndx, finishPositionIndx).SelectMany(prevusPlayers =>
                    GetleaderboadrRequest(filter, 0, FirstLeaderCount).Select(firstPlayers =>
                        GetFinishedLiderBoard(firstPlayers, prevusPlayers)));
            }

            return response;
        }

        // получение лидеров и текущего пользователя
        private static LeaderboardPlayerDef[] GetFinishedLiderBoard(LeaderboardPlayerDef[] first,
            LeaderboardPlayerDef[] previus = null)
        {
            var result = new List<LeaderboardPlayerDef>();
            // Defaults to 1 when the current account is not among the loaded rows.
            var playerPosition = 1;
            if (previus == null)
            {
                //первый загрузка. 
                var player = first.FirstOrDefault(x => AuthorizationManager.Instance.CurrentAccount.Id.Equals(x.PlayerId));

                if (player != null)
                {
                    playerPosition = player.Index;
                }

                // A player within the first 29 is already inside the top 30. Example: position 33
                // falls in the middle case and yields rows 1 to 35 with no gap. Position 40 yields
                // rows 1 to 30, a null, then rows 36 to 40.
                if (playerPosition < FirstLeaderCount)
                {
                    result.AddRange(first.Take(FirstLeaderCount));
                }
                else if (playerPosition <= FirstLeaderCount + PrevusPlayersCount + 1)
                {
                    result.AddRange(first.Take(FirstLeaderCount + PrevusPlayersCount + 1));
                }
                else
                {
                    result.AddRange(first.Take(FirstLeaderCount));
                    // The null marks the gap between the leaders and the player's block.
                    // PlayerItemBehaviour.UpdateValue deactivates its object when given null.
                    result.Add(null);
                    result.AddRange(first
                        .SkipWhile(x => x.Index < playerPosition - PrevusPlayersCount)
                        .TakeWhile(x => x.Index <= playerPosition));
                }
            }
            else
            {
                //обновление или добавление ниже 
                var player = previus.FirstOrDefault(x => AuthorizationManager.Instance.CurrentAccount.Id.Equals(x.PlayerId));
                // If the player is not in the window, playerPosition stays 1. The window's indices
                // start above 1, so TakeWhile selects nothing, leaving only the leaders and the
                // null.
                if (player != null)
                {
                    playerPosition = player.Index;
                }
                result.AddRange(first.Take(FirstLeaderCount));
                result.Add(null);
                result.AddRange(previus
                    .SkipWhile(x => x.Index < playerPosition - PrevusPlayersCount)
                    .TakeWhile(x => x.Index <= playerPosition));
            }

            return result.ToArray();
        }

        // загрузка лидеров по фильтру
        private IObservable<LeaderboardPlayerDef[]> GetleaderboadrRequest(FilterType filter, int startPos = 0, int finishPos = 0)
        {
            // Count is the distance between the bounds. Example: GetList's window from 70 to 170
            // asks for 100 players starting at 70.
            var count = Mathf.Abs(finishPos - startPos);
            // A filter value with no case below yields an empty array instead of a request.
            IObservable<LeaderboardPlayerDef[]> response = Observable.Return(new LeaderboardPlayerDef[0]);
            switch (filter)
            {
                case FilterType.World:
                    response = GetWorldLeaderboard(startPos, count);
                    break;
                case FilterType.Country:
                    response = GetCountryLeaderboard(startPos, count);
                    break;
                case FilterType.Weekly:
                    response = GetWeeklyLeaderboard(startPos, count);
                    break;
            }
            return response;
        }

        // загрузка мирового рейтинга
        private IObservable<LeaderboardPlayerDef[]> GetWorldLeaderboard(int startPos, int count)
        {
            return Executor.Execute(new GetLeaderboardPlayer(count, startPos))
                .Select(l => IndexingPlayers(l.Players, startPos));
        }

        // загрузка рейтинга по стране
        private IObservable<LeaderboardPlayerDef[]> GetCountryLeaderboard(int startPos, int count)
        {
            // This differs from the world request only by the true flag.
            return Executor.Execute(new GetLeaderboardPlayer(count, startPos, true))
                .Select(l => IndexingPlayers(l.Players, startPos));
        }

        // загрузка недельного рейтинга
        private IObservable<LeaderboardPlayerDef[]> GetWeeklyLeaderboard(int startPos, int count)
        {
            // The weekly parameter goes both into the request and onto each row, where
            // PlayerItemBehaviour uses it to show weekly points.
            return Executor.Execute(new GetLeaderboardPlayer(count, startPos, false, null, WeeklyPeriodParam))
                .Select(l => IndexingPlayers(l.Players, startPos, WeeklyPeriodParam));
        }

        // проставление индексов игрокам 
        //(серверу прийходится отправлять индексы начиная с нуля, хотя ожидает он получитать их начиная с 1)
        private LeaderboardPlayerDef[] IndexingPlayers(IEnumerable<LeaderboardPlayerDef> players, int startPos, string paramName = null)
        {
            // Mutates the received objects and returns them. Example: with startPos 70 the first
            // row gets Index 71, matching the 1-based positions compared in GetFinishedLiderBoard.
            return players.Select((x, i) =>
            {
                x.Index = i + startPos + 1;
                x.SearchParam = paramName;
                return x;
            }).ToArray();
        }

        // загрузка позиции текущего игрока на лидерборде
        private IObservable<int> GetStartPosition(FilterType filter)
        {
            // A filter value with no case resolves to position 0, which GetList turns into a
            // window from 0 to 50.
            IObservable<int> response = Observable.Return(0);
            switch (filter)
            {
                case FilterType.World:
                    response = GetWorldLeaderboardPosition().Select(x => x.Position);
                    break;
                case FilterType.Country:
                    response = GetCountryLeaderboardPosition().Select(x => x.Position);
                    break;
                case FilterType.Weekly:
                    response = GetWeeklyLeaderboardPosition().Select(x => x.Position);
                    break;
            }
            return response;
        }

        // загрузка позиции на мировом рейтинге
        private IObservable<PlayerPositionDef> GetWorldLeaderboardPosition()
        {
            return Executor.Execute(new GetLeaderboardPosition(false));
        }

        // загрузка позиции на рейтинге по стране 
        private IObservable<PlayerPositionDef> GetCountryLeaderboardPosition()
        {
            return Executor.Execute(new GetLeaderboardPosition(true));
        }

        // загрузка позицииы на недельном рейтинге
        private IObservable<PlayerPositionDef> GetWeeklyLeaderboardPosition()
        {
            return Executor.Execute(new GetLeaderboardPosition(false, null, WeeklyPeriodParam));
        }
    }
}

// Stand-in of the realtime client library's TrafficStatsGameLevel (Photon stand-in): the longest gaps,
// in milliseconds, between two sends and between two Service() calls, kept while TrafficStatsEnabled.
namespace ExitGames.Client.Photon
{
    public class TrafficStatsGameLevel
    {
        public int LongestDeltaBetweenSending { get; internal set; }

        public int LongestDeltaBetweenDispatching { get; internal set; }
    }
}

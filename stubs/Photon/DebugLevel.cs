// Stand-in of the realtime client library's DebugLevel (Photon stand-in): the peer reports messages up
// to its DebugOut level.
namespace ExitGames.Client.Photon
{
    public enum DebugLevel
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }
}

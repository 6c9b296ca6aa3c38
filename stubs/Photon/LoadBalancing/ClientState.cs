// Stand-in of the realtime client library's ClientState (Photon stand-in): the states a client moves
// through, reported on OnStateChangeAction.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        Uninitialized,
        ConnectingToMasterserver,
        Authenticating,
        ConnectedToMasterserver,
        Joining,
        Joined,
        Leaving,
        Disconnecting,
        Disconnected
    }
}

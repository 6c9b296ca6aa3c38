// Stand-in of the realtime client library's DisconnectCause (Photon stand-in): None when the client
// asked for the disconnect.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum DisconnectCause
    {
        None,
        DisconnectByServer
    }
}

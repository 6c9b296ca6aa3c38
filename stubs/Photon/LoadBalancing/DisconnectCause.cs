// Stand-in of the realtime client library's DisconnectCause (Photon stand-in): None when the client
// asked for the disconnect; ExceptionOnConnect when the connection was refused.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum DisconnectCause
    {
        None,
        DisconnectByServer,
        ExceptionOnConnect
    }
}

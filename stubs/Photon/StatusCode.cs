// Stand-in of the realtime client library's StatusCode (Photon stand-in): what happened to the
// connection.
namespace ExitGames.Client.Photon
{
    public enum StatusCode
    {
        Connect,
        Disconnect,
        DisconnectByServer,
        ExceptionOnConnect
    }
}

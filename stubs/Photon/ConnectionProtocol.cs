// Stand-in of the realtime client library's ConnectionProtocol (Photon stand-in). Nothing travels over
// a network here, so the protocol changes nothing.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp
    }
}

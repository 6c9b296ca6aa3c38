// Stand-in of the realtime client library's ReceiverGroup (Photon stand-in): who gets a raised event.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ReceiverGroup
    {
        Others,
        All
    }
}

// Stand-in of the realtime client library's RaiseEventOptions (Photon stand-in). The default sends to
// the other members of the room.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RaiseEventOptions
    {
        public static readonly RaiseEventOptions Default = new RaiseEventOptions();

        public ReceiverGroup Receivers { get; set; }
    }
}

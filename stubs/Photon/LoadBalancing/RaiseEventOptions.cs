// Stand-in of the realtime client library's RaiseEventOptions (Photon stand-in). The default sends to
// the other members of the room.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RaiseEventOptions
    {
        public static readonly RaiseEventOptions Default = new RaiseEventOptions();

        public ReceiverGroup Receivers { get; set; }

        /// <summary>
        /// The actor numbers of the only members to receive the event; null leaves it to Receivers.
        /// </summary>
        public int[] TargetActors { get; set; }
    }
}

// Stand-in of the realtime client library's RoomOptions (Photon stand-in): what a room is created with.
// MaxPlayers 0 is unlimited; the TTLs are in milliseconds.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RoomOptions
    {
        public byte MaxPlayers { get; set; }

        public int PlayerTtl { get; set; }

        public int EmptyRoomTtl { get; set; }

        public Hashtable CustomRoomProperties { get; set; }
    }
}

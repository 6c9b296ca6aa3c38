// Stand-in of the realtime client library's Player (Photon stand-in): a member of a room, numbered in
// the order of joining. While its connection is gone (Peer null) it waits to rejoin for the room's
// PlayerTtl.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Player
    {
        internal readonly Room Room;
        internal LoadBalancingPeer Peer;
        internal string Token;
        internal long InactiveSince;

        internal Player(Room room, int id, string userId)
        {
            Room = room;
            ID = id;
            UserId = userId;
        }

        public int ID { get; }

        public string UserId { get; }

        public bool IsMasterClient => Room.MasterClientId == ID;
    }
}

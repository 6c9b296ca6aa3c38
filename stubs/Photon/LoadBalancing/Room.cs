// Stand-in of the realtime client library's Room (Photon stand-in). The server and every member hold
// the same Room, so its custom properties are shared.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Room
    {
        internal readonly string Name;
        internal readonly RoomOptions Options;
        internal readonly List<Player> Members = new List<Player>();
        internal int MasterClientId;
        internal long EmptySince;
        private int lastId;

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            Options = options;
            foreach (var pair in options.CustomRoomProperties ?? new Hashtable())
                CustomProperties[pair.Key] = pair.Value;
        }

        public Hashtable CustomProperties { get; } = new Hashtable();

        /// <summary>
        /// The members by their actor numbers, those waiting to rejoin among them.
        /// </summary>
        public Dictionary<int, Player> Players => Members.ToDictionary(p => p.ID);

        internal Player Add(string userId)
        {
            var player = new Player(this, ++lastId, userId);
            Members.Add(player);
            return player;
        }
    }
}

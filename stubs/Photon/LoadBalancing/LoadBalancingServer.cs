// Stand-in of the realtime server (Photon stand-in): it lives in this process and holds the rooms. An
// operation reaches it at once; what it sends back waits in the client's peer until that client's next
// Service(). Times are this machine's clock. RoomOpened tells the server's own side (the match host) of
// each room that a client opens. A client that connects again with its token goes back into its room: into
// the place the room kept for it (PlayerTtl), else into the room it last joined or created, as it did then.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public static class LoadBalancingServer
    {
        private const byte Data = 245;
        private static readonly object Sync = new object();
        private static readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
        private static readonly List<LoadBalancingPeer> Peers = new List<LoadBalancingPeer>();
        private static readonly Dictionary<string, long> DownUntil = new Dictionary<string, long>();

        /// <summary>The room that each token's client last joined or created, and the options it gave then.</summary>
        private static readonly Dictionary<string, (string name, RoomOptions options)> LastJoined = new Dictionary<string, (string, RoomOptions)>();

        /// <summary>The name of a room that a client has just opened.</summary>
        public static event Action<string> RoomOpened;

        /// <summary>
        /// Closes every connection of the user as a failing network would; each client learns it on
        /// its next Service(), and its place in a room waits for the room's PlayerTtl. For the time
        /// given, the network stays down: the user's new connections are refused.
        /// </summary>
        public static void Drop(string userId, TimeSpan down = default)
        {
            lock (Sync)
            {
                DownUntil[userId] = Environment.TickCount64 + (long) down.TotalMilliseconds;
                foreach (var peer in Peers.FindAll(p => p.Client.UserId == userId))
                    Close(peer, StatusCode.DisconnectByServer);
            }
        }

        internal static void Open(LoadBalancingPeer peer)
        {
            lock (Sync)
            {
                if (DownUntil.TryGetValue(peer.Client.UserId ?? "", out var until) && Environment.TickCount64 < until)
                {
                    peer.Receive(StatusCode.ExceptionOnConnect);
                    return;
                }

                peer.IsOpen = true;
                Peers.Add(peer);
                peer.Receive(StatusCode.Connect);
            }
        }

        internal static void Close(LoadBalancingPeer peer, StatusCode status)
        {
            lock (Sync)
            {
                if (!Peers.Remove(peer)) return;
                peer.IsOpen = false;
                Deactivate(peer, false);
                peer.Receive(status);
            }
        }

        internal static void Authenticate(LoadBalancingPeer peer)
        {
            lock (Sync)
            {
                Purge();
                // A token from an earlier connection takes the client back into the room it lost.
                var player = peer.Token == null
                                 ? null
                                 : Rooms.Values.SelectMany(r => r.Members).FirstOrDefault(p => p.Peer == null && p.Token == peer.Token);
                var token = peer.Token = peer.Token ?? Guid.NewGuid().ToString("N");
                // Where the room kept no place, the token takes it into the room it last joined or created again.
                if (player == null && LastJoined.TryGetValue(token, out var last)) player = Place(peer, last.name, last.options);
                if (player != null) Activate(player, peer);
                peer.Answer(() => peer.Client.OnAuthenticated(token, player));
            }
        }

        internal static void JoinOrCreateRoom(LoadBalancingPeer peer, string name, RoomOptions options)
        {
            lock (Sync)
            {
                Purge();
                Join(peer, Place(peer, name, options), $"room {name} is full");
            }
        }

        /// <summary>A new place for the peer's user in the room, which is created if it is not there; null when it is full.</summary>
        private static Player Place(LoadBalancingPeer peer, string name, RoomOptions options)
        {
            if (!Rooms.TryGetValue(name, out var room))
            {
                Rooms[name] = room = new Room(name, options);
                RoomOpened?.Invoke(name);
            }
            var full = room.Options.MaxPlayers > 0 && room.Members.Count(p => p.Peer != null) >= room.Options.MaxPlayers;
            if (full) return null;
            LastJoined[peer.Token] = (name, options);
            return room.Add(peer.Client.UserId);
        }

        internal static void ReJoinRoom(LoadBalancingPeer peer, string name)
        {
            lock (Sync)
            {
                Purge();
                var player = Rooms.TryGetValue(name, out var room)
                                 ? room.Members.Find(p => p.Peer == null && p.UserId == peer.Client.UserId)
                                 : null;
                Join(peer, player, $"no place to rejoin in room {name}");
            }
        }

        internal static void LeaveRoom(LoadBalancingPeer peer)
        {
            lock (Sync)
            {
                LastJoined.Remove(peer.Token ?? "");
                Deactivate(peer, true);
                peer.Answer(() => peer.Client.Enter(null));
            }
        }

        internal static bool SetRoomProperties(LoadBalancingPeer peer, Hashtable properties)
        {
            lock (Sync)
            {
                if (peer.Player == null) return false;
                foreach (var pair in properties)
                    peer.Player.Room.CustomProperties[pair.Key] = pair.Value;
                return true;
            }
        }

        internal static bool RaiseEvent(LoadBalancingPeer peer, byte code, object content, RaiseEventOptions options)
        {
            lock (Sync)
            {
                var sender = peer.Player;
                if (sender == null) return false;
                var data = new EventData { Code = code, Parameters = new Dictionary<byte, object> { { Data, content } } };
                // Target actors, where given, are the only receivers, the sender among them if named.
                foreach (var player in sender.Room.Members)
                    if (player.Peer != null && (options.TargetActors != null
                                                    ? options.TargetActors.Contains(player.ID)
                                                    : player != sender || options.Receivers == ReceiverGroup.All))
                        player.Peer.Receive(data);
                return true;
            }
        }

        private static void Join(LoadBalancingPeer peer, Player player, string failure)
        {
            if (player != null) Activate(player, peer);
            peer.Answer(() =>
            {
                if (player == null) peer.Report(DebugLevel.ERROR, failure);
                peer.Client.Enter(player);
            });
        }

        private static void Activate(Player player, LoadBalancingPeer peer)
        {
            player.Peer = peer;
            player.Token = peer.Token;
            peer.Player = player;
            if (player.Room.MasterClientId == 0) player.Room.MasterClientId = player.ID;
        }

        /// <summary>
        /// Takes the peer's player out of play: gone for good when it leaves, else waiting to rejoin.
        /// The master client's part passes to the active member who joined first.
        /// </summary>
        private static void Deactivate(LoadBalancingPeer peer, bool leave)
        {
            var player = peer.Player;
            if (player == null) return;
            peer.Player = null;
            player.Peer = null;
            player.InactiveSince = Environment.TickCount64;
            var room = player.Room;
            if (leave) room.Members.Remove(player);
            var active = room.Members.Where(p => p.Peer != null).ToList();
            if (active.Count == 0) room.EmptySince = player.InactiveSince;
            if (room.MasterClientId == player.ID) room.MasterClientId = active.Count == 0 ? 0 : active.Min(p => p.ID);
        }

        private static void Purge()
        {
            var now = Environment.TickCount64;
            foreach (var room in Rooms.Values.ToList())
            {
                room.Members.RemoveAll(p => p.Peer == null && now - p.InactiveSince > room.Options.PlayerTtl);
                if (room.Members.All(p => p.Peer == null) && now - room.EmptySince > room.Options.EmptyRoomTtl)
                    Rooms.Remove(room.Name);
            }
        }
    }
}

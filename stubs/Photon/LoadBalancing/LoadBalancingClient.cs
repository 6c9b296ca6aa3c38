// Stand-in of the realtime client library's LoadBalancingClient (Photon stand-in). Connecting, joining
// and leaving move through ClientState as the in-process server answers, on Service(). The first
// member of a room is its master client.
using System;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingClient
    {
        public readonly LoadBalancingPeer loadBalancingPeer;
        public Action<EventData> OnEventAction;
        public Action<ClientState> OnStateChangeAction;
        private ClientState state = ClientState.Uninitialized;

        /// <summary>
        /// The protocol is ignored in this stub, unlike the library's client, whose peer connects
        /// over the protocol given.
        /// </summary>
        public LoadBalancingClient(ConnectionProtocol protocol)
        {
            loadBalancingPeer = new LoadBalancingPeer(this);
        }

        public string MasterServerAddress { get; set; }

        public string AppId { get; set; }

        public string UserId { get; set; }

        public string NickName { get; set; }

        public AuthenticationValues AuthValues { get; set; }

        public string CurrentServerAddress => loadBalancingPeer.ServerAddress;

        public bool IsConnected => loadBalancingPeer.IsConnected;

        public DisconnectCause DisconnectedCause { get; private set; }

        public Room CurrentRoom { get; private set; }

        public Player LocalPlayer { get; private set; }

        public ClientState State
        {
            get { return state; }
            private set
            {
                if (state == value) return;
                state = value;
                OnStateChangeAction?.Invoke(value);
            }
        }

        /// <summary>
        /// There is no name server here: the region's name stands for its master server's address.
        /// </summary>
        public bool ConnectToRegionMaster(string region)
        {
            return Connect(region);
        }

        public bool Connect()
        {
            return Connect(MasterServerAddress);
        }

        public void Disconnect()
        {
            if (!loadBalancingPeer.IsOpen) return;
            State = ClientState.Disconnecting;
            loadBalancingPeer.Disconnect();
        }

        public void Service()
        {
            loadBalancingPeer.Service();
        }

        public bool OpJoinOrCreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (State != ClientState.ConnectedToMasterserver) return false;
            State = ClientState.Joining;
            LoadBalancingServer.JoinOrCreateRoom(loadBalancingPeer, roomName, roomOptions ?? new RoomOptions());
            return true;
        }

        public bool OpReJoinRoom(string roomName)
        {
            if (State != ClientState.ConnectedToMasterserver) return false;
            State = ClientState.Joining;
            LoadBalancingServer.ReJoinRoom(loadBalancingPeer, roomName);
            return true;
        }

        public bool OpLeaveRoom()
        {
            if (State != ClientState.Joined) return false;
            State = ClientState.Leaving;
            LoadBalancingServer.LeaveRoom(loadBalancingPeer);
            return true;
        }

        /// <summary>
        /// In this stub the properties are written straight into the room and no event tells the
        /// other players. The library's client sends an operation instead, and its server
        /// broadcasts the change to the room.
        /// </summary>
        public bool OpSetCustomPropertiesOfRoom(Hashtable propertiesToSet)
        {
            return LoadBalancingServer.SetRoomProperties(loadBalancingPeer, propertiesToSet);
        }

        /// <summary>
        /// Every status other than Connect is treated as a disconnect in this stub. The library's
        /// client handles other statuses, such as queue warnings, without leaving the Disconnected
        /// path.
        /// </summary>
        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect)
            {
                DisconnectedCause = DisconnectCause.None;
                State = ClientState.Authenticating;
                LoadBalancingServer.Authenticate(loadBalancingPeer);
                return;
            }

            DisconnectedCause = statusCode == StatusCode.DisconnectByServer ? DisconnectCause.DisconnectByServer
                : statusCode == StatusCode.ExceptionOnConnect ? DisconnectCause.ExceptionOnConnect : DisconnectCause.None;
            CurrentRoom = null;
            LocalPlayer = null;
            State = ClientState.Disconnected;
        }

        public virtual void DebugReturn(DebugLevel level, string message)
        {
            UnityEngine.Debug.Log($"{level}: {message}");
        }

        internal void OnEvent(EventData photonEvent)
        {
            OnEventAction?.Invoke(photonEvent);
        }

        internal void OnAuthenticated(string token, Player player)
        {
            AuthValues = AuthValues ?? new AuthenticationValues();
            AuthValues.Token = token;
            Enter(player);
        }

        /// <summary>
        /// The server's answer to a join, rejoin or leave: the local player in its room, or null for
        /// none (back on the master server).
        /// </summary>
        internal void Enter(Player player)
        {
            CurrentRoom = player?.Room;
            LocalPlayer = player;
            State = player == null ? ClientState.ConnectedToMasterserver : ClientState.Joined;
        }

        private bool Connect(string address)
        {
            if (!loadBalancingPeer.Connect(address, AppId, null)) return false;
            State = ClientState.ConnectingToMasterserver;
            return true;
        }
    }
}

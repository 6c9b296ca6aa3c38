// Stand-in of the realtime client library's LoadBalancingPeer (Photon stand-in): a client's connection
// to the in-process server. What the server sends waits here until the client's next Service(). Server
// time is this machine's clock; nothing is lost in this process, so the resend settings change nothing.
using System;
using System.Collections.Concurrent;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingPeer
    {
        internal readonly LoadBalancingClient Client;
        internal Player Player;
        internal string Token;
        internal bool IsOpen;
        private readonly ConcurrentQueue<Action> incoming = new ConcurrentQueue<Action>();
        private long lastSending;
        private long lastDispatching;

        internal LoadBalancingPeer(LoadBalancingClient client)
        {
            Client = client;
        }

        public bool TrafficStatsEnabled { get; set; }

        public TrafficStatsGameLevel TrafficStatsGameLevel { get; } = new TrafficStatsGameLevel();

        public DebugLevel DebugOut { get; set; } = DebugLevel.ERROR;

        public byte QuickResendAttempts { get; set; }

        public int SentCountAllowance { get; set; }

        public int RoundTripTime { get; private set; }

        public int ServerTimeInMilliSeconds => Environment.TickCount;

        internal string ServerAddress { get; private set; }

        internal bool IsConnected { get; private set; }

        /// <summary>
        /// The address is only a name: every address reaches the server in this process. A token from
        /// an earlier connection takes the client back to its session.
        /// </summary>
        public bool Connect(string serverAddress, string appId, object token)
        {
            if (IsOpen) return false;
            ServerAddress = serverAddress;
            Token = token as string;
            LoadBalancingServer.Open(this);
            return true;
        }

        public void Disconnect()
        {
            LoadBalancingServer.Close(this, StatusCode.Disconnect);
        }

        public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
        {
            if (TrafficStatsEnabled)
                TrafficStatsGameLevel.LongestDeltaBetweenSending = Math.Max(TrafficStatsGameLevel.LongestDeltaBetweenSending, Delta(ref lastSending));
            return LoadBalancingServer.RaiseEvent(this, eventCode, customEventContent, raiseEventOptions ?? RaiseEventOptions.Default);
        }

        /// <summary>
        /// The server's clock is this machine's, so there is no offset to fetch.
        /// </summary>
        public void FetchServerTimestamp()
        {
        }

        internal void Service()
        {
            if (TrafficStatsEnabled)
                TrafficStatsGameLevel.LongestDeltaBetweenDispatching = Math.Max(TrafficStatsGameLevel.LongestDeltaBetweenDispatching, Delta(ref lastDispatching));
            // Only what arrived before this call: what the handlers cause waits for the next one.
            for (var count = incoming.Count; count > 0 && incoming.TryDequeue(out var action); count--)
                action();
        }

        internal void Receive(StatusCode status)
        {
            incoming.Enqueue(() =>
            {
                IsConnected = status == StatusCode.Connect;
                Report(DebugLevel.INFO, $"{status}: {ServerAddress}");
                Client.OnStatusChanged(status);
            });
        }

        internal void Receive(EventData data)
        {
            incoming.Enqueue(() => Client.OnEvent(data));
        }

        /// <summary>
        /// The server's answer to an operation; the round trip lasts until the client takes it.
        /// </summary>
        internal void Answer(Action action)
        {
            var sent = Environment.TickCount64;
            incoming.Enqueue(() =>
            {
                RoundTripTime = (int) (Environment.TickCount64 - sent);
                action();
            });
        }

        internal void Report(DebugLevel level, string message)
        {
            if (level <= DebugOut) Client.DebugReturn(level, message);
        }

        private static int Delta(ref long last)
        {
            var now = Environment.TickCount64;
            var delta = last == 0 ? 0 : (int) (now - last);
            last = now;
            return delta;
        }
    }
}

/*
 * Wraps a Photon LoadBalancing client and turns its callback-driven state changes into UniRx
 * observables. Connect, Reconnect, Disconnect, Join and Leave each store a new ReplaySubject, set
 * a pending flag, issue the client request and return the subject. OnClientStateChanged later
 * matches each reported state against those flags and emits on the matching subject. Step pumps
 * client.Service, which is where the client delivers its callbacks. Incoming events are forwarded
 * to EventListener, disconnects nobody asked for go to InterruptListener, and polling
 * UpdateProperties reports room property changes through PropertiesListener.
 */
using System;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using ObvaRix.Mars.Engine.Utils;
using UniRx;

namespace ObvaRix.Mars.Engine.Wire {
  public class Wire {
    private const string DefaultMasterRegion = "eu";

    /// <summary>
    /// Each request replaces its subject, so only the latest call's subscribers hear the result.
    /// Because it is a ReplaySubject, a subscriber that attaches after the state change still gets
    /// the value. These subjects are never completed here.
    /// </summary>
    private ISubject<Wire> connectListener;
    private ISubject<Unit> disconnectListener;
    private ISubject<Room> joinListener;
    private ISubject<Unit> leaveListener;
    /// <summary>
    /// Created once in the constructor and kept for the object's whole life, so subscriptions
    /// survive reconnects and rejoins.
    /// </summary>
    private readonly ISubject<EventData> eventListener;
    private readonly ISubject<Unit> interruptListener;
    private readonly ISubject<Unit> propertiesListener;
    private readonly string customAddr;
    private readonly Client client;
    /// <summary>
    /// Pending flags are set by the request methods and cleared by OnClientStateChanged once the
    /// expected state arrives. isReconnecting changes which state counts as connected.
    /// </summary>
    private bool isConnecting;
    private bool isJoining;
    private bool isLeaving;
    private bool isDisconnecting;
    private bool isReconnecting;
    /// <summary>
    /// Snapshot of the room properties last reported, null until the first UpdateProperties call.
    /// </summary>
    private Hashtable previousProperties;

    public Wire(bool isDebug,
                string playerId,
                string playerName,
                string addr = null) {
      eventListener = new Subject<EventData>();
      interruptListener = new Subject<Unit>();
      propertiesListener = new Subject<Unit>();
      customAddr = addr;

      client = new Client(isDebug, addr, playerName) {
        UserId = playerId,
        NickName = playerName,
        loadBalancingPeer = {
          // the following are extra tweaks, mostly to improve the chance of delivery
          QuickResendAttempts = 4,
          SentCountAllowance = 8
        }
      };

      // Every event the client receives is pushed, unfiltered, to EventListener subscribers.
      client.OnEventAction += e => eventListener.OnNext(e);
      client.OnStateChangeAction += OnClientStateChanged;
    }

    public IObservable<Wire> Connect() {
      connectListener = new ReplaySubject<Wire>();
      isConnecting = true;

      // With no custom address the client goes to the region master "eu"; otherwise
      // client.Connect() is used.
      if (string.IsNullOrEmpty(customAddr))
        client.ConnectToRegionMaster(DefaultMasterRegion);
      else
        client.Connect();

      return connectListener;
    }

    public IObservable<Wire> Reconnect() {
      connectListener = new ReplaySubject<Wire>();

      // Reuses the last server address and auth token. With no address the returned subject fails
      // at once with InvalidOperationException.
      if (client != null &&
          !string.IsNullOrEmpty(client.CurrentServerAddress)) {
        isConnecting = true;
        isReconnecting = true;

        client.loadBalancingPeer.Connect(client.CurrentServerAddress,
                                         client.AppId,
                                         client.AuthValues.Token);
      } else
        connectListener.OnError(new InvalidOperationException());

      return connectListener;
    }

    /// <summary>
    /// Manually.
    /// </summary>
    public IObservable<Unit> Disconnect() {
      disconnectListener = new ReplaySubject<Unit>();
      // Marks the disconnect as requested, so OnClientStateChanged emits on disconnectListener
      // instead of InterruptListener.
      isDisconnecting = true;

      client.Disconnect();

      return disconnectListener;
    }

    public IObservable<Room> Join(string title,
                                  bool reJoin = false,
                                  RoomOptions options = null) {
      joinListener = new ReplaySubject<Room>();
      isJoining = true;

      // A rejoin ignores options and rejoins by title alone.
      if (reJoin)
        client.OpReJoinRoom(title);
      else {
        // Default options allow unlimited players and keep a departed player's slot and an empty
        // room alive for 32000 ms (32 s).
        options = options ?? new RoomOptions {
          MaxPlayers = 0,  // unlimited
          PlayerTtl = 32000, // ms
          EmptyRoomTtl = 32000 // ms
        };

        client.OpJoinOrCreateRoom(title, options);
      }

      return joinListener;
    }

    public IObservable<Unit> Leave() {
      leaveListener = new ReplaySubject<Unit>();
      isLeaving = true;

      client.OpLeaveRoom();

      return leaveListener;
    }

    public void Step() {
      client.Service();
    }

    public bool Event(byte code, byte[] contents = null, bool isBroadcast = false) {
      // Unreliable send. Default options use Photon's default receivers, while broadcast uses
      // ReceiverGroup.All, which also delivers to the sender.
      var options = !isBroadcast
                      ? RaiseEventOptions.Default
                      : new RaiseEventOptions { Receivers = ReceiverGroup.All };
      return client.loadBalancingPeer.OpRaiseEvent(code, contents, false, options);
    }

    public bool Reliable(byte code, byte[] contents = null, bool isBroadcast = false) {
      var options = !isBroadcast
                      ? RaiseEventOptions.Default
                      : new RaiseEventOptions { Receivers = ReceiverGroup.All };
      return client.loadBalancingPeer.OpRaiseEvent(code, contents, true, options);
    }

    /// <summary>
    /// Reliable, to the members with the given actor numbers only.
    /// </summary>
    public bool Reliable(byte code, byte[] contents, int[] targetActors) {
      // Only the listed actor numbers receive the event.
      var options = new RaiseEventOptions { TargetActors = targetActors };
      return client.loadBalancingPeer.OpRaiseEvent(code, contents, true, options);
    }

    /// <summary>
    /// Set properties of current room.
    /// </summary>
    public bool Properties(Hashtable properties) {
      // Returns false without sending when there is no client.
      return client != null && client.OpSetCustomPropertiesOfRoom(properties);
    }

    public bool Properties(object key, object value) {
      var properties = new Hashtable { { key, value } };
      return Properties(properties);
    }

    public void UpdateTime() {
      if (client != null) {
        client.loadBalancingPeer.FetchServerTimestamp();
      }
    }

    public void UpdateProperties() {
      // If the stored snapshot had values and the room now reports none (for example after
      // leaving), nothing changes and nothing is emitted. The first call always emits, even for an
      // empty room, because CurrentProperties never returns null. Later calls emit only when
      // contents differ, e.g. {a:1} to {a:2}, and then store a clone.
      if (!previousProperties.IsNullOrEmpty() &&
          CurrentProperties.IsNullOrEmpty()) {
        // NO-OP
      } else if (previousProperties != null) {
        if (!previousProperties.EqualsUnsafe(CurrentProperties)) {
          previousProperties = CurrentProperties.CloneUnsafe();
          propertiesListener.OnNext(Unit.Default);
        }
      } else {
        previousProperties = CurrentProperties.CloneUnsafe();
        propertiesListener.OnNext(Unit.Default);
      }
    }

    public IObservable<EventData> EventListener => eventListener;
    public IObservable<Unit> PropertiesListener => propertiesListener;
    public IObservable<Unit> InterruptListener => interruptListener;

    /// <summary>
    /// Returns 0 when there is no client or no local player.
    /// </summary>
    public int Id => client != null && client.LocalPlayer != null
                      ? client.LocalPlayer.ID
                      : 0;

    public bool Connected => client != null && client.IsConnected;
    /// <summary>
    /// In milliseconds.
    /// </summary>
    public int Rtt => client != null && client.loadBalancingPeer != null
                        ? client.loadBalancingPeer.RoundTripTime
                        : 0;
    /// <summary>
    /// In milliseconds.
    /// </summary>
    public long Time => client != null && client.loadBalancingPeer != null
                          ? (uint)client.loadBalancingPeer.ServerTimeInMilliSeconds
                          : 0;
    /// <summary>
    /// In milliseconds.
    /// </summary>
    public long LocalTime => Time;
    public bool Master => client != null && client.LocalPlayer != null
                            ? client.LocalPlayer.IsMasterClient
                            : false;

    /// <summary>
    /// Never returns null; a new empty Hashtable stands in when there is no room or it has no
    /// properties.
    /// </summary>
    public Hashtable CurrentProperties {
      get {
        if (client != null && client.CurrentRoom != null) {
          var properties = client.CurrentRoom.CustomProperties;
          return properties.IsNullOrEmpty()
                   ? new Hashtable()
                   : properties;
        } else
          return new Hashtable();
      }
    }

    /// <summary>
    /// A normal connect completes at ConnectedToMasterserver, but a reconnect completes earlier, at
    /// Authenticating. Checks run in order, so the plain connect branch is tried first. A
    /// Disconnected state goes to disconnectListener only if it was requested; otherwise it raises
    /// InterruptListener when the client is not connected or has a cause. Any other state,
    /// including one that arrives while a different request is pending, only logs a warning.
    /// </summary>
    private void OnClientStateChanged(ClientState state) {
      if (isConnecting &&
          state == ClientState.ConnectedToMasterserver) {
        isConnecting = false;
        connectListener.OnNext(this);
      } else if (isConnecting &&
                 isReconnecting &&
                 state == ClientState.Authenticating) {
        isReconnecting = false;
        isConnecting = false;
        connectListener.OnNext(this);
      } else if (state == ClientState.Disconnected) {
        if (isDisconnecting) {
          isDisconnecting = false;
          disconnectListener.OnNext(Unit.Default);
        } else if (!client.IsConnected ||
                   client.DisconnectedCause != DisconnectCause.None) {
          interruptListener.OnNext(Unit.Default);
        }
      } else if (isJoining &&
                 state == ClientState.Joined) {
        isJoining = false;
        joinListener.OnNext(client.CurrentRoom);
      } else if (isLeaving &&
                 state == ClientState.Leaving) {
        isLeaving = false;
        leaveListener.OnNext(Unit.Default);
      } else {
        UnityEngine.Debug.LogWarning("Wire: unhanlded state: " + state);
      }
    }
  }
}

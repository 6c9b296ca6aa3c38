/*
 * Connects the local player to a realtime room for the stored hive, sends the player's actions as
 * packets and routes incoming packets to the render and UI components on the same GameObject.
 * TryConnect builds a Wire and a Loop whose tasks step the wire and send the local orientation,
 * then connects and joins the room, announcing each join on JoinListener. Every outgoing action is
 * wrapped in an Identity packet tagged with the local identity and sent compactly; orientation
 * goes through Event, while every other action goes through Reliable. Incoming events are decoded
 * by code in OnWirePacket. Frame wrappers update the current world and then replay their buffered
 * packets through the same dispatch. An interrupt sets isReconnect and starts a timer-driven retry
 * chain that clears the flag once a reconnect succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Engine.Models.Packets.Melee;
using static ObvaRix.Mars.Engine.Models.Packets.Orientation;
using static ObvaRix.Mars.Engine.Wire.Wire;
using Position = ObvaRix.Mars.Engine.Models.Packets.Position;
using ItemPackets = ObvaRix.Mars.Engine.Models.Packets.Items;
using Time = ObvaRix.Mars.Engine.Utils.Time;

namespace ObvaRix.Mars.Scenes.Hive
{
    public class HiveWireBehaviour : MonoBehaviour
    {
        /// <summary>
        /// A plain Subject, so only subscribers already attached when a join happens are told of
        /// it.
        /// </summary>
        private readonly ISubject<Unit> onJoinSubject = new Subject<Unit>();
        /// <summary>
        /// ReplaySubject with a buffer of one, so a listener that subscribes after an interrupt
        /// still receives the latest one.
        /// </summary>
        private readonly ISubject<Unit> onInterruptListener = new ReplaySubject<Unit>(1);
        /// <summary>
        /// Delay handed to the Loop created in TryConnect.
        /// </summary>
        private const int LoopDelay = 75;
        /// <summary>
        /// Limit that TryReconnect compares against reconnectCount.
        /// </summary>
        private const int ReconnectCount = 4;
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(1);
        private Wire localWire;
        private Loop localLoop;
        private HiveRenderBehaviour renderBehaviour;
        private HiveUiBehaviour uiBehaviour;
        /// <summary>
        /// Time.UnixTime of the previous frame wrapper; 0 means no frame has arrived yet.
        /// </summary>
        private long lastFrameAt;
        /// <summary>
        /// Number of retries made in the current reconnect chain; reset to 0 when a reconnect
        /// succeeds.
        /// </summary>
        private int reconnectCount;
        /// <summary>
        /// True from the first interrupt until a reconnect succeeds; it also gates new retry chains
        /// and is passed to Join.
        /// </summary>
        private bool isReconnect;

        [UsedImplicitly]
        private void Awake()
        {
            // Most handlers below use these two components without null checks, so both are
            // expected on this GameObject.
            renderBehaviour = GetComponent<HiveRenderBehaviour>();
            uiBehaviour = GetComponent<HiveUiBehaviour>();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // The loop is stopped only after Disconnect emits, so it keeps stepping the wire while
            // the disconnect is in progress.
            localWire?.Disconnect().Subscribe(unit => localLoop?.Stop());
        }

        [UsedImplicitly]
        private void OnApplicationQuit()
        {
            // On quit the disconnect is started only for a connected wire and is not waited for;
            // the loop stops immediately.
            if ((null != localWire) && localWire.Connected)
            {
                localWire.Disconnect().FireAndForget();
            }

            localLoop?.Stop();
        }

        public void Connect()
        {
            TryConnect();
        }

        public IObservable<Unit> JoinListener => onJoinSubject;

        public IObservable<Unit> InterruptListener => onInterruptListener;

        /// <summary>
        /// Reads from localWire, so it is valid only after Connect has created the wire.
        /// </summary>
        public int Rtt => localWire.Rtt;

        /// <summary>
        /// Gap between the two latest frame wrappers in Time.UnixTime units; stays 0 until the
        /// second frame arrives.
        /// </summary>
        public long FrameDelay { get; private set; }

        private byte LocalIdentity => SimpleStorage.Instance.LocalIdentity;

        private void TryConnect()
        {
            var storage = SimpleStorage.Instance;
            // First throws if no hive actor has the local identity, so the stored hive must
            // contain the local player before connecting.
            var first = storage.Db.Hive.Actors.First(a => a.Identity == LocalIdentity);
            var playerId = first.Id;
            var playerName = first.DisplayName;
            var servers = Servers.Instance;
            var hiveInstance = storage.Db.Hive.Instance;
            // Automatic mode connects to the realtime server of the stored hive instance;
            // otherwise, or when there is no instance, to the configured realtime endpoint. The
            // room itself is named after the hive below.
            var address = (servers.AutomaticRealtime && null != hiveInstance)
                ? hiveInstance.Ipv4
                : servers.RealtimeEndpoint;
            localWire = new Wire(false, playerId, playerName, address);
            // Decoded packets and interrupts from the wire drive the rest of this class through
            // these two subscriptions.
            localWire.EventListener.Subscribe(OnWireEvent);
            localWire.InterruptListener.Subscribe(OnLocalInterrupt);
            // The loop receives two tasks: stepping the wire and sending the local orientation.
            // Errors surfacing on its Listener are logged.
            localLoop = new Loop(LoopDelay, true);
            localLoop.Listener.Subscribe(_ => { }, WxLogger.Err);
            localLoop.Insert(() => { localWire.Step(); });
            localLoop.Insert(SnapTransform);
            localLoop.Run();
            // The join is sent only after the connect emits. The room id is built from "v1" and
            // the hive id, so players of the same hive share a room. In Photon, MaxPlayers 0 means
            // no player limit, and EmptyRoomTtl of 32000 ms keeps an empty room alive for 32
            // seconds.
            localWire.Connect().Subscribe(w =>
            {
                var roomId = new RoomId("v1", storage.Db.Hive.Id).ToString();
                localWire.Join(roomId, isReconnect, new RoomOptions
                {
                    MaxPlayers = 0, EmptyRoomTtl = 32000,
                    CustomRoomProperties = new Hashtable {{"id", playerId}}
                }).Subscribe(OnLocalJoin);
            });
        }

        private void TryReconnect()
        {
            // The timer result is observed on the main thread, so the UI calls inside run on
            // Unity's thread.
            Observable.Timer(ReconnectDelay).ObserveOnMainThread().Subscribe(t =>
            {
                // Once a try has reconnected, no further try is made.
                if (!isReconnect)
                {
                    return;
                }

                // reconnectCount is raised only after this check, so the wire is retried
                // ReconnectCount + 1 times (counts 0 through 4), a delay apart, before the layout
                // settles on "Disconnected"; once past the limit no further timer is scheduled.
                if (ReconnectCount < reconnectCount)
                {
                    if (null != uiBehaviour)
                    {
                        uiBehaviour.RenderConnectLayout("Disconnected");
                    }
                    return;
                }

                reconnectCount++;
                if (null != uiBehaviour)
                {
                    // The message shows the retries left after this one; on the first retry
                    // reconnectCount becomes 1, so it shows 3.
                    var message = string.Format("Reconnect... {0}".GetString(), ReconnectCount - reconnectCount);
                    uiBehaviour.RenderConnectLayout(message);
                }

                // On success the flag and counter are reset and the connect layout is cleared; any
                // timer still pending then stops at the isReconnect check.
                localWire.Reconnect().Subscribe(w =>
                {
                    isReconnect = false;
                    reconnectCount = 0;
                    uiBehaviour.RenderConnectLayout(null);
                });
                // A refused try changes no client state, so the next try is scheduled here.
                TryReconnect();
            });
        }

        private void OnLocalJoin(Room room)
        {
            // The Room argument is dropped; listeners only learn that a join happened.
            onJoinSubject.OnNext(Unit.Default);
        }

        private void OnLocalInterrupt(Unit unit)
        {
            // Further interrupts during a retry chain are ignored, so only one chain runs at a
            // time.
            if (!isReconnect)
            {
                isReconnect = true;
                uiBehaviour.RenderConnectLayout("Disconnect...".GetString());
                TryReconnect();
                // Listeners are told only after the retry chain has been scheduled.
                onInterruptListener.OnNext(unit);
            }
        }

        private void SnapTransform()
        {
            // Nothing is sent until the render component holds an actor for the local identity.
            if (!renderBehaviour.Actors.ContainsKeySafe(LocalIdentity))
            {
                return;
            }

            // Body flags come from the transform joystick: FORCE_BODY when it is forced and the
            // rotate joystick is up, otherwise RESTORE_BODY. A held rotate joystick adds
            // FORCE_HEAD. For example, both joysticks held with force gives RESTORE_BODY plus
            // FORCE_HEAD.
            var flags = Types.NONE;
            var actor = renderBehaviour.FindActor(LocalIdentity);
            if (null != actor)
            {
                var transform = actor.GetComponent<ActorTransformBehaviour>();
                if (uiBehaviour.TransformJoystick.Down)
                {
                    if (uiBehaviour.TransformJoystick.Force && !uiBehaviour.RotateJoystick.Down)
                    {
                        flags.Set(Types.FORCE_BODY);
                    }
                    else
                    {
                        flags.Set(Types.RESTORE_BODY);
                    }
                }

                if (uiBehaviour.RotateJoystick.Down)
                {
                    flags.Set(Types.FORCE_HEAD);
                }

                // Orientation is read from the actor's body transform together with the joystick
                // flags.
                var orientation = From(transform.BodyTransform, flags);
                var wrapper = Identity.New(LocalIdentity, Codes.Orientation, orientation).AsCompact();
                // Sent through Event rather than Reliable on every loop tick, so a lost
                // orientation is superseded by the next one.
                localWire.Event(Codes.Identity, wrapper, false);
            }
        }

        public void SendProjectileBuffer(ProjectilesBuffer buffer)
        {
            // Empty buffers are not sent at all.
            if (buffer.IsEmpty())
            {
                return;
            }

            var identity = Identity.New(LocalIdentity, Codes.ProjectilesBuffer, buffer);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        /// <summary>
        /// Like the other Send methods, the payload is wrapped in an Identity with the local
        /// identity and its own code, then sent reliably under Codes.Identity. Without a dropBoxId,
        /// an empty string is sent.
        /// </summary>
        public void SendTake(string whatId, string dropBoxId = "")
        {
            var itemTake = new ItemPackets.Take(whatId, dropBoxId);
            var identity = Identity.New(LocalIdentity, Codes.Take, itemTake);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        /// <summary>
        /// The doll slot, item id and the autoResolve and shallow options travel in one Equip
        /// payload.
        /// </summary>
        public void SendEquip(byte doll, string whatId, bool autoResolve = false, bool shallow = false)
        {
            var identity = Identity.New(LocalIdentity, Codes.Equip,
                new ItemPackets.Equip(whatId, doll, autoResolve, shallow));
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        /// <summary>
        /// Other clients render this through the Melee branch of OnWirePacket, which skips packets
        /// from the sender's own identity.
        /// </summary>
        public void SendMelee(byte targetIdentity)
        {
            var identity = Identity.New(LocalIdentity, Codes.Melee,
                new Melee(targetIdentity));
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        public void SendThrow(string itemId, Position position, int delay)
        {
            var itemThrow = new ItemPackets.Throw(itemId, position, delay);
            var identity = Identity.New(LocalIdentity, Codes.Throw, itemThrow);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        /// <summary>
        /// The whole id list travels in a single Drop packet.
        /// </summary>
        public void SendDrop(List<string> itemIds)
        {
            var identity = Identity.New(LocalIdentity, Codes.Drop, new ItemPackets.Drop(itemIds));
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        public void SendConsume(byte state, string itemId = null)
        {
            var itemConsume = new ItemPackets.Consume(state, itemId);
            var identity = Identity.New(LocalIdentity, Codes.Consume, itemConsume);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        /// <summary>
        /// Note that Trap takes the item id first and the state second, unlike Consume and Spray.
        /// </summary>
        public void SendTrap(byte state, string itemId = null, Position position = null)
        {
            var itemTrap = new ItemPackets.Trap(itemId, state, position);
            var identity = Identity.New(LocalIdentity, Codes.Trap, itemTrap);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        public void SendPosition(Position target)
        {
            var identity = Identity.New(LocalIdentity, Codes.Position, target);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        public void SendAssemble(byte state, string formulaId = null)
        {
            var assemble = new ItemPackets.Assemble(state, formulaId);
            var identity = Identity.New(LocalIdentity, Codes.Assemble, assemble);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        public void SendSpray(byte state, Position position = null)
        {
            var itemSpray = new ItemPackets.Spray(state, position);
            var identity = Identity.New(LocalIdentity, Codes.Spray, itemSpray);
            var wrapper = identity.AsCompact();
            localWire.Reliable(Codes.Identity, wrapper, false);
        }

        private void OnWireEvent(EventData e)
        {
            try
            {
                // Exceptions from decoding or handling a packet are logged here rather than thrown
                // into the wire's event stream.
                OnWirePacket(e.Code, e.GetBytes());
            }
            catch (Exception exception)
            {
                WxLogger.Err(exception);
            }
        }

        private void OnWirePacket(byte code, byte[] packet)
        {
            // For Identity packets, only projectile buffers and melee from other players are
            // rendered. The local player's own echoes and every other payload type are ignored.
            if (Codes.Identity == code)
            {
                var wire = packet.FromCompact<Identity>();
                if ((Codes.ProjectilesBuffer == wire.PayloadType) && (LocalIdentity != wire.Who))
                {
                    renderBehaviour.RenderProjectileBuffer(wire.Who, wire.GetBytesAs<ProjectilesBuffer>());
                }
                else if ((Codes.Melee == wire.PayloadType) && (LocalIdentity != wire.Who))
                {
                    renderBehaviour.RenderMelee(wire.Who, wire.GetBytesAs<Melee>());
                }
            }
            else if (Codes.FrameWrapper == code)
            {
                // Frame wrappers carry the world state and a buffer of further packets; see
                // OnWireFrameWarapper.
                OnWireFrameWarapper(packet.FromCompact<FrameWrapper>());
            }
            else if (Codes.ThrowTrigger == code)
            {
                OnWireThrowTrigger(packet.FromCompact<Throw>());
            }
            else if (Codes.ExplodeTrigger == code)
            {
                OnWireExplodeTrigger(packet.FromCompact<Explode>());
            }
            else if (Codes.AssembleTrigger == code)
            {
                OnWireAssembleTrigger(packet.FromCompact<Assemble>());
            }
            else if (Codes.ConsumeTrigger == code)
            {
                OnWireConsumeTrigger(packet.FromCompact<Consume>());
            }
            else if (Codes.ProjectileTrigger == code)
            {
                OnWireProjectileTrigger(packet.FromCompact<Damage>());
            }
            else if (Codes.DeathTrigger == code)
            {
                OnDeathTrigger(packet.FromCompact<Death>());
            }
            else if (Codes.KillTrigger == code)
            {
                OnKillTrigger(packet.FromCompact<Kill>());
            }
            else if (Codes.StartTrigger == code)
            {
                OnStartTrigger();
            }
            else if (Codes.EndTrigger == code)
            {
                OnEndTrigger(packet.FromCompact<End>());
            }
            else if (Codes.StageTrigger == code)
            {
                OnStageTrigger(packet.FromCompact<Engine.Models.Packets.Triggers.Stage>());
            }
            else if (Codes.Squeeze == code)
            {
                OnSqueeze(packet.FromCompact<Squeeze>());
            }
            else if (Codes.TakeTrigger == code)
            {
                OnTakeTrigger(packet.FromCompact<Take>());
            }
            else if (Codes.TrapTrigger == code)
            {
                OnTrapTrigger(packet.FromCompact<Trap>());
            }
            else if (Codes.SprayTrigger == code)
            {
                OnSprayTrigger(packet.FromCompact<Spray>());
            }
            else
            {
                // Unknown codes are logged with the payload in Base64 and are otherwise ignored.
                WxLogger.Warn("unknown: " + code + "/" + Convert.ToBase64String(packet));
            }
        }

        private void OnWireFrameWarapper(FrameWrapper frameWrapper)
        {
            var time = Time.UnixTime();
            // The first frame only records its time. Frames arriving at 1000 and 1075 then give a
            // FrameDelay of 75.
            if (0 == lastFrameAt)
            {
                lastFrameAt = time;
            }
            else
            {
                FrameDelay = time - lastFrameAt;
                lastFrameAt = time;
            }

            var worldProvider = WorldProvider.Instance;
            // The current world is replaced before the renderers run, so they see this frame's
            // world.
            worldProvider.CurrentWorld = frameWrapper.World;
            renderBehaviour.RenderFrame(frameWrapper);
            uiBehaviour.RenderFrame(frameWrapper);
            var buffer = frameWrapper.Buffer;
            // Codes and Packets are read as parallel lists indexed together. Each pair goes back
            // through OnWirePacket after the frame has been rendered, in list order.
            if (null != buffer?.Codes)
            {
                for (var i = 0; i < buffer.Codes.Count; i++)
                {
                    OnWirePacket(buffer.Codes[i], buffer.Packets[i]);
                }
            }
        }

        private void OnWireThrowTrigger(Throw throwTrigger)
        {
            renderBehaviour.RenderThrowTrigger(throwTrigger);
        }

        private void OnWireExplodeTrigger(Explode explodeTrigger)
        {
            renderBehaviour.RenderExplodeTrigger(explodeTrigger);
        }

        private void OnWireAssembleTrigger(Assemble trigger)
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            // Only formulas whose root item is the medkit count here.
            var formulaDef = db.SettingsDef.Formulas
                .FirstOrDefault(f => f.Id == trigger.FormulaId && f.RootItemDefId == ItemDef.MedkitDefId);
            // State 3 of a medkit assemble lowers the stored medkit count by one, clamped at 0, so
            // a count of 0 stays 0.
            if (null != formulaDef && 3 == trigger.State)
            {
                storage.CurrentMedkitCount = Math.Max(storage.CurrentMedkitCount - 1, 0);
            }

            // The UI is updated for every assemble trigger, medkit or not.
            uiBehaviour.RenderAssemble(trigger);
        }

        private void OnWireConsumeTrigger(Consume consumeTrigger)
        {
            renderBehaviour.RenderConsume(consumeTrigger);
        }

        /// <summary>
        /// Damage triggers go only to the UI, not to the renderer.
        /// </summary>
        private void OnWireProjectileTrigger(Damage damageTrigger)
        {
            uiBehaviour.RenderProjectile(damageTrigger);
        }

        private void OnKillTrigger(Kill killTrigger)
        {
            renderBehaviour.RenderKill(killTrigger);
            uiBehaviour.RenderKillNotify(killTrigger);
        }

        private void OnDeathTrigger(Death deathTrigger)
        {
            // Death and End results are shown only for the local player, and a packet without
            // results shows nothing.
            if (deathTrigger.Identity == LocalIdentity)
            {
                if (null == deathTrigger.Results)
                {
                    return;
                }

                uiBehaviour.RenderResultsLayout(deathTrigger.Results);
            }
        }

        private void OnStartTrigger()
        {
            // The start trigger hides the position layout and carries no payload.
            GameObjects.NotActive(uiBehaviour.PositionLayout);
        }

        private void OnEndTrigger(End endTrigger)
        {
            if (endTrigger.Identity == LocalIdentity)
            {
                if (null == endTrigger.Results)
                {
                    return;
                }

                uiBehaviour.RenderResultsLayout(endTrigger.Results);
            }
        }

        /// <summary>
        /// The squeeze is applied to the scene first and then shown as damage in the UI.
        /// </summary>
        private void OnSqueeze(Squeeze squeeze)
        {
            renderBehaviour.AdjustSqueeze(squeeze);
            uiBehaviour.RenderSqueezeDamage(squeeze);
        }

        private void OnStageTrigger(Engine.Models.Packets.Triggers.Stage stageTrigger)
        {
            renderBehaviour.LayoutStage(stageTrigger);
            uiBehaviour.RenderStageNotify(stageTrigger);
        }

        private void OnTakeTrigger(Take takeTrigger)
        {
            // Result 0 with an item id shows a take notice and plays the loot sound. Results 2, 3
            // and 4 show their messages, and any other result shows nothing.
            if (0 == takeTrigger.Result)
            {
                if (null != takeTrigger.ItemId)
                {
                    // A missing ItemDef gives a null itemDef, which is passed on to the notice as
                    // is.
                    var itemDef = takeTrigger.ItemDef?.AsItemDef();
                    uiBehaviour.RenderTakeNotice(takeTrigger.ItemId, itemDef);
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.LootClip);
                }
            }
            else if (2 == takeTrigger.Result)
            {
                uiBehaviour.ShowInventoryNotify("Inventory or ammo is full".GetString());
            }
            else if (4 == takeTrigger.Result)
            {
                uiBehaviour.ShowInventoryNotify("Armor is maxed out".GetString());
            }
            else if (3 == takeTrigger.Result)
            {
                uiBehaviour.ShowInventoryNotify("No weapon for ammo".GetString());
            }
        }

        private void OnTrapTrigger(Trap trap)
        {
            renderBehaviour.RenderTrapTrigger(trap);
        }

        private void OnSprayTrigger(Spray spray)
        {
            renderBehaviour.RenderSprayTrigger(spray);
        }
    }
}

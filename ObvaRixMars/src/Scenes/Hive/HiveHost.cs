/*
 * Reads the arena's start data and the settings for its mode over HTTP, merges them into a Db, and
 * only then connects to the realtime server. The host then runs a loop that steps the wire and
 * calls SendFrames on every tick. The room is joined, and the world, kill tracking and engine are
 * built, only after connecting; until then Engine stays null and SendFrames does nothing. Engine
 * triggers write packets into a shared buffer or into a per-player buffer, and each tick drains
 * both into the frames. Results are posted once per player, counted in posting, and the host
 * disposes itself once the end has passed and no post is pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UniRx;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Arena;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Net.Http.Requests.Settings;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using Action = ObvaRix.Mars.Engine.Core.Actions.Action;
using Consumable = ObvaRix.Mars.Engine.Models.World.Hive.Consumable;
using Db = ObvaRix.Mars.Engine.Models.World.Hive.Db;
using ItemPackets = ObvaRix.Mars.Engine.Models.Packets.Items;
using MatchEngine = ObvaRix.Mars.Engine.Core.Engine;
using Position = ObvaRix.Mars.Engine.Models.Packets.Position;

namespace ObvaRix.Mars.Scenes.Hive
{
    /// <summary>
    /// The realtime room's side of a match: for a room it reads the hive and the settings from the
    /// game server, runs the match engine, joins the room, dispatches the players' packets, and
    /// sends each player the frames of its own view with the triggers it is to see, and the
    /// results after its death or at the end, which it also posts to the game server; after the end
    /// it stops.
    /// </summary>
    public class HiveHost : IDisposable
    {
        /// <summary>
        /// Pace handed to Loop for the tick that steps the wire and sends frames; packets gathered
        /// between two ticks travel in the same frame.
        /// </summary>
        private const int LoopDelay = 75;
        /// <summary>
        /// How far a player sees other actors, and items, boxes, traps and sprays.
        /// </summary>
        private const float ActorsDistance = 200f;
        /// <summary>
        /// Passed to OccludeArgs next to ActorsDistance when each player's view is cut out in
        /// SendFrames.
        /// </summary>
        private const float ItemsDistance = 100f;
        /// <summary>
        /// Replays its last value, so a subscriber that comes to JoinListener after the join still
        /// receives the signal.
        /// </summary>
        private readonly ISubject<Unit> onJoinSubject = new ReplaySubject<Unit>(1);
        private readonly string roomName;
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        /// <summary>
        /// Identities that have already had results built and posted; OnDeath and OnEnd both check
        /// it, so a player gets one result per match.
        /// </summary>
        private readonly HashSet<byte> resulted = new HashSet<byte>();
        /// <summary>
        /// Packets for one player's next frame only, created on first use in Own and cleared after
        /// each round of frames.
        /// </summary>
        private readonly Dictionary<byte, EventsBuffer> ownBuffers = new Dictionary<byte, EventsBuffer>();
        /// <summary>
        /// Packets every player receives in the next frame; it is replaced by an empty buffer after
        /// each round of frames.
        /// </summary>
        private EventsBuffer sharedBuffer = EventsBuffer.Empty();
        /// <summary>
        /// Each consumable's count at join; PostResults subtracts the count at that time from it to
        /// report how many were used.
        /// </summary>
        private Dictionary<Consumable, int> startCounts;
        private Wire wire;
        private Loop loop;
        private Room room;
        /// <summary>
        /// Set by OnEnd; from then on, SendFrames disposes the host at the first tick with no
        /// result post pending.
        /// </summary>
        private bool ended;
        /// <summary>
        /// Number of result posts that have neither completed nor failed; it goes up in PostResults
        /// and down in that post's completion or error callback.
        /// </summary>
        private int posting;

        /// <summary>
        /// Starts the host of the room with the given name ("v1:wx:hiveId").
        /// </summary>
        public HiveHost(string roomName)
        {
            this.roomName = roomName;
            // The arena id comes from the room name, so the room and the arena it hosts are always
            // the same.
            var arenaId = RoomId.Parse(roomName).Id;
            // The settings request waits for the hive, because the match mode depends on it: Duo
            // for a coop hive, Solo otherwise. If either request fails, the error is logged and
            // Run is never called.
            disposables.Add(Executor.Execute(new GetArenaStartRequest(arenaId))
                .Select(response => Json.FromJson<Mars.Engine.Models.Hive>(response.Bytes))
                .SelectMany(hive => Executor.Execute(new GetSettingsRequest(hive.IsCoop() ? MatchMode.Duo : MatchMode.Solo))
                    .Select(response => new Db(hive, Json.FromJson<SettingsDef>(response.Bytes))))
                .Subscribe(Run, WxLogger.Err));
        }

        /// <summary>
        /// Emits once the host is in the room.
        /// </summary>
        public IObservable<Unit> JoinListener => onJoinSubject;

        /// <summary>
        /// Null until the room has been joined, so code that reads it before then must check for
        /// null, as SendFrames does.
        /// </summary>
        public MatchEngine Engine { get; private set; }

        public void Dispose()
        {
            // Also holds the subscriptions of result posts made by PostResults.
            disposables.ForEach(d => d.Dispose());
            Engine?.Dispose();
            loop?.Stop();
            loop = null;
            // Disconnects only a connected wire. Besides the owner, SendFrames also calls this
            // once the match is over.
            if (null != wire && wire.Connected)
            {
                wire.Disconnect().FireAndForget();
            }
        }

        /// <summary>
        /// The match starts once the host is in the room, so the room hears its start.
        /// </summary>
        private void Run(Db db)
        {
            // The realtime server that HiveWireBehaviour connects the players to.
            var servers = Servers.Instance;
            // Takes the hive's own instance address when automatic realtime is on and the hive
            // names an instance; otherwise it uses the configured realtime endpoint.
            var address = servers.AutomaticRealtime && null != db.Hive.Instance ? db.Hive.Instance.Ipv4 : servers.RealtimeEndpoint;
            wire = new Wire(false, roomName, roomName, address);
            wire.EventListener.Subscribe(OnWireEvent);
            // The loop starts before the room is joined. Until Engine is set, only the wire step
            // does any work.
            loop = new Loop(LoopDelay, true);
            loop.Listener.Subscribe(_ => { }, WxLogger.Err);
            loop.Insert(() => { wire.Step(); });
            loop.Insert(SendFrames);
            loop.Run();
            // Join is requested only after Connect emits, and everything that needs the room is
            // built inside the join callback.
            wire.Connect().Subscribe(w => wire.Join(roomName).Subscribe(joined =>
            {
                room = joined;
                var clock = new MatchClock();
                // The world is inflated at the clock's current time. Kills takes the world's start
                // time and the same clock, so kill times and engine time share one base.
                var world = WorldDefines.Inflate(db.Hive, db.SettingsDef, clock.CurrentMillis());
                var kills = new Kills(world.StartsAt(), new WorldActors(world), clock);
                // ToDictionary throws if two consumables compare equal. Actors with no consumables
                // add nothing.
                startCounts = db.Hive.Actors.SelectMany(a => a.Consumables ?? new List<Consumable>())
                    .ToDictionary(c => c, c => c.Count);
                // Assigned after startCounts is filled, so PostResults never sees it without the
                // counts.
                Engine = new HostEngine(db, world, new Tracker(), kills, clock);
                // The triggers are subscribed before the join is announced.
                Listen();
                onJoinSubject.OnNext(Unit.Default);
            }));
        }

        /// <summary>
        /// The triggers become the packets the players' clients read, kills and landing picks are
        /// tracked, and each announced wave is loaded.
        /// </summary>
        private void Listen()
        {
            var engine = Engine;
            engine.ExceptionListener.Subscribe(WxLogger.Err);
            // Sent straight away as a bare reliable code, not through the frame buffers.
            engine.GetTrigger<StartTrigger>().Listener.Subscribe(_ => wire.Reliable(Codes.StartTrigger));
            engine.GetTrigger<EndTrigger>().Listener.Subscribe(_ => OnEnd());
            engine.GetTrigger<DeathTrigger>().Listener.Subscribe(OnDeath);
            engine.GetTrigger<PositionTrigger>().Listener.Subscribe(identity => engine.Tracker.Increment(identity, Keys.Position));
            // Each announced wave is dispatched back into the engine as an action.
            engine.GetTrigger<WaveTrigger>().Listener.Subscribe(wave => engine.Dispatch(new WaveAction(wave)));
            // The packet carries the id of the following stage, or null when the world returns
            // none.
            engine.GetTrigger<StageTrigger>().Listener.Subscribe(a => Share(Codes.StageTrigger,
                new Mars.Engine.Models.Packets.Triggers.Stage(a.State, a.Stage.Id, engine.World.NextStageDef(engine.CurrentMillis(), a.Stage)?.Id)));
            engine.GetTrigger<SqueezeTrigger>().Listener.Subscribe(squeeze => Share(Codes.Squeeze, squeeze));
            engine.GetTrigger<KillTrigger>().Listener.Subscribe(a =>
            {
                // The kill is recorded in Kills before it is shared, so the kill counts in the
                // next frames' timelines already include it.
                engine.Kills.Track(a.Killer, a.Target, a.Item?.Id);
                Share(Codes.KillTrigger, new Kill(a.Killer, a.Target, a.Item?.Id));
            });
            engine.GetTrigger<ProjectileTrigger>().Listener.Subscribe(a => Share(Codes.ProjectileTrigger,
                new Damage(a.Emitter, a.Target, a.Health, a.Critical)));
            engine.GetTrigger<ThrowTrigger>().Listener.Subscribe(a => Share(Codes.ThrowTrigger,
                new Throw(a.Success, a.Identity, a.ItemId, a.Position)));
            engine.GetTrigger<ExplodeTrigger>().Listener.Subscribe(a => Share(Codes.ExplodeTrigger,
                new Explode(a.Identity, a.EmitId, a.Position, a.Targets, a.Damage, a.Render)));
            engine.GetTrigger<ConsumeTrigger>().Listener.Subscribe(a => Share(Codes.ConsumeTrigger,
                new Consume(a.Identity, a.State, a.ItemId)));
            engine.GetTrigger<TrapTrigger>().Listener.Subscribe(a => Share(Codes.TrapTrigger, new Trap(a.Identity, a.State)));
            engine.GetTrigger<SprayTrigger>().Listener.Subscribe(a => Share(Codes.SprayTrigger,
                new Spray(a.Identity, a.State, a.Position)));
            // Take and assemble notices are shown to whoever receives them, so they go to their
            // actor only.
            engine.GetTrigger<TakeTrigger>().Listener.Subscribe(a => Own(a.Identity, Codes.TakeTrigger,
                new Take(a.Result, a.Identity, a.ItemId, a.DropBoxId, a.ItemDef)));
            engine.GetTrigger<AssembleTrigger>().Listener.Subscribe(a => Own(a.Identity, Codes.AssembleTrigger,
                new Assemble(a.Identity, a.State, a.FormulaId)));
        }

        private void OnDeath(byte identity)
        {
            // Add returns false for an identity that already has results, so a repeated death
            // trigger sends nothing.
            if (resulted.Add(identity))
            {
                // The Death packet carries the results that were just posted and goes only to the
                // dead player.
                Own(identity, Codes.DeathTrigger, new Death(identity, PostResults(identity)));
            }
        }

        /// <summary>
        /// Whoever still stands at the end, the winner or everyone alive on time out, gets its
        /// results.
        /// </summary>
        private void OnEnd()
        {
            // Dead actors already received their results through OnDeath; the resulted check also
            // skips any living actor that was handled before.
            foreach (var actor in Engine.World.Actors.Where(a => !a.Dead()))
            {
                if (resulted.Add(actor.Identity))
                {
                    Own(actor.Identity, Codes.EndTrigger, new End(actor.Identity, PostResults(actor.Identity)));
                }
            }

            // Set after every result post of the end has started, so posting already counts those
            // posts when SendFrames checks it.
            ended = true;
        }

        /// <summary>
        /// The player's results by ObvaRixMarsEngineAnalytics' rules, posted to the game server.
        /// </summary>
        private HiveResults PostResults(byte identity)
        {
            var tracker = Engine.Tracker;
            var kills = Engine.Kills;
            // First throws if the identity has no actor in the hive.
            var hiveActor = Engine.Db.Hive.Actors.First(a => a.Identity == identity);
            var place = kills.PositionOf(identity);
            var results = new HiveResults
            {
                PlayerId = hiveActor.Id,
                Identity = identity,
                Exp = new Exp().Apply(identity, tracker, kills).SumOf(),
                Soft = new Soft().Apply(identity, tracker, kills).SumOf(),
                Honor = new Honor().Apply(identity, tracker, kills).SumOf(),
                Rating = Rating.Calculate(place, kills.ActorsCount),
                ConsumableReduces = (hiveActor.Consumables ?? new List<Consumable>())
                    .Where(c => startCounts[c] > c.Count)
                    .Select(c => new ConsumableResults {Id = c.Id, Count = startCounts[c] - c.Count})
                    .ToList(),
                Killer = kills.KillerOf(identity),
                ItemId = kills.KillerItemOf(identity),
                Place = place,
                Kills = kills.KillsOf(identity),
                HiveId = Engine.Db.Hive.Id,
                RewardResults = new RewardResults(),
                Json = Json.AsJsonStringUnsafe(kills.DetailsOf(identity))
            };
            // Counted before the request starts, so SendFrames cannot see zero while this post is
            // on its way.
            posting++;
            disposables.Add(Executor.Execute(new PostMatchResults(Json.AsJson(results)))
                .Subscribe(_ => { }, e => { posting--; WxLogger.Err(e); }, () => posting--));
            // Returned at once, without waiting for the post, so the Death or End packet can carry
            // it in the next frame.
            return results;
        }

        private void OnWireEvent(EventData e)
        {
            try
            {
                // Only Identity events are handled, and the action is decoded from the packet the
                // event carries; an unknown payload type gives null and is ignored.
                if (Codes.Identity == e.Code)
                {
                    var action = ActionOf(e.GetBytes().FromCompact<Identity>());
                    if (null != action)
                    {
                        Engine.Dispatch(action);
                    }
                }
            }
            catch (Exception exception)
            {
                // A packet that fails to decode or dispatch is logged, and the handler returns
                // normally.
                WxLogger.Err(exception);
            }
        }

        /// <summary>
        /// The action of each packet that HiveWireBehaviour sends; null for any other.
        /// </summary>
        private static Action ActionOf(Identity identity)
        {
            // Every action is attributed to the packet's Who, whatever the payload type.
            var who = identity.Who;
            switch (identity.PayloadType)
            {
                case Codes.Orientation:
                    return new OrientationAction(who, identity.GetBytesAs<Orientation>());
                case Codes.Position:
                    return new PositionAction(who, identity.GetBytesAs<Position>());
                case Codes.ProjectilesBuffer:
                    return new ProjectileBufferAction(who, identity.GetBytesAs<ProjectilesBuffer>());
                case Codes.Melee:
                    return new MeleeAction(who, identity.GetBytesAs<Melee>().TargetIdentity);
                case Codes.Take:
                    var take = identity.GetBytesAs<ItemPackets.Take>();
                    return new TakeAction(who, take.ItemId, take.DropBoxId);
                case Codes.Equip:
                    var equip = identity.GetBytesAs<ItemPackets.Equip>();
                    return new EquipAction(who, equip.Doll, equip.ItemId, equip.AutoResolve, equip.Shallow);
                case Codes.Drop:
                    return new DropAction(who, identity.GetBytesAs<ItemPackets.Drop>().ItemIds, false);
                case Codes.Consume:
                    var consume = identity.GetBytesAs<ItemPackets.Consume>();
                    return new ConsumeAction(who, consume.State, consume.ItemId);
                case Codes.Throw:
                    var itemThrow = identity.GetBytesAs<ItemPackets.Throw>();
                    return new ThrowAction(who, itemThrow.ItemId, itemThrow.Position, itemThrow.Delay);
                case Codes.Trap:
                    var trap = identity.GetBytesAs<ItemPackets.Trap>();
                    return new TrapAction(who, trap.State, trap.ItemId, trap.Position);
                case Codes.Assemble:
                    var assemble = identity.GetBytesAs<ItemPackets.Assemble>();
                    return new AssembleAction(who, assemble.State, assemble.FormulaId);
                case Codes.Spray:
                    var spray = identity.GetBytesAs<ItemPackets.Spray>();
                    return new SprayAction(who, spray.State, spray.Position);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Codes and Packets are appended together, so an index in one matches the same index in
        /// the other.
        /// </summary>
        private void Share<T>(byte code, T packet) where T : ICompactSerializable
        {
            sharedBuffer.Codes.Add(code);
            sharedBuffer.Packets.Add(packet.AsCompact());
        }

        private void Own<T>(byte identity, byte code, T packet) where T : ICompactSerializable
        {
            if (!ownBuffers.ContainsKey(identity))
            {
                // A player's buffer is created only when the first packet for that player arrives
                // in this round.
                ownBuffers[identity] = EventsBuffer.Empty();
            }

            ownBuffers[identity].Codes.Add(code);
            ownBuffers[identity].Packets.Add(packet.AsCompact());
        }

        /// <summary>
        /// Each player in the room gets the world as its actor sees it, and the packets of the
        /// triggers since the last frame.
        /// </summary>
        private void SendFrames()
        {
            var engine = Engine;
            // This is the case before the room is joined.
            if (null == engine)
            {
                return;
            }

            var world = engine.World;
            var now = engine.CurrentMillis();
            var hive = engine.Db.Hive;
            // Room players are matched to hive actors by user id; a player with no actor in the
            // hive gets no frame.
            var players = room.Players.Values
                .Select(p => (player: p, actor: hive.Actors.FirstOrDefault(a => a.Id == p.UserId)))
                .Where(p => null != p.actor)
                .ToList();
            // The identities of all matched players go into every frame.
            var ready = players.Select(p => p.actor.Identity).ToList();
            // Counts actors still alive, cast to a byte for the timeline.
            var alive = (byte) world.Actors.Count(a => !a.Dead());
            foreach (var (player, actor) in players)
            {
                var identity = actor.Identity;
                var origin = world.FindActor(identity).Orientation.Position;
                // Zero when the player has no ally.
                var allyIdentity = hive.FindAlly(identity)?.Identity ?? 0;
                var view = world.Occlude(new OccludeArgs(origin, ActorsDistance, ItemsDistance, identity, allyIdentity, null, now));
                var timeline = TimelineDefines.NewInstance(world, alive, (byte) engine.Kills.KillsOf(identity), now);
                // Stays null when the player has no own packets this round.
                ownBuffers.TryGetValue(identity, out var ownBuffer);
                var buffer = sharedBuffer.Merge(ownBuffer).Filter();
                var frame = new FrameWrapper(timeline, view, ready, buffer);
                // Sent reliably to this player only.
                wire.Reliable(Codes.FrameWrapper, frame.AsCompact(), new[] {player.ID});
            }

            // The buffers are reset only after every player's frame is built, so each packet goes
            // out in one round. Own packets for an identity that got no frame this round are
            // dropped.
            sharedBuffer = EventsBuffer.Empty();
            ownBuffers.Clear();
            // The match is over for the host once the end's results have gone out and are posted.
            if (ended && 0 == posting)
            {
                // Nothing more is sent after this, because Dispose stops the loop.
                Dispose();
            }
        }

        /// <summary>
        /// The match clock: the Unity player loop's time, in milliseconds.
        /// </summary>
        private class MatchClock : Kills.ITimeProvider
        {
            /// <summary>
            /// Scales seconds to milliseconds and truncates, so 12.3456 s becomes 12345.
            /// </summary>
            public long CurrentMillis() => (long) (UnityEngine.Time.time * 1000);
        }

        private class HostEngine : MatchEngine
        {
            private readonly MatchClock clock;

            public HostEngine(Db db, World world, Tracker tracker, Kills kills, MatchClock clock)
                : base(db, world, tracker, kills)
            {
                this.clock = clock;
            }

            /// <summary>
            /// Engine time comes from the same clock that Kills uses.
            /// </summary>
            public override long CurrentMillis() => clock.CurrentMillis();
        }

        private class WorldActors : Kills.IActorsProvider
        {
            private readonly World world;

            public WorldActors(World world)
            {
                this.world = world;
            }

            /// <summary>
            /// Counts every world actor, dead ones included.
            /// </summary>
            public int Count => world.Actors.Count;

            public bool IsCoop => world.Hive.IsCoop();

            /// <summary>
            /// False when the hive gives no ally, when the ally has no actor in the world, or when
            /// that actor is dead.
            /// </summary>
            public bool IsAllyAlive(byte identity)
            {
                var ally = world.Hive.FindAlly(identity);
                var actor = null != ally ? world.FindActor(ally.Identity) : null;
                return null != actor && !actor.Dead();
            }
        }
    }
}

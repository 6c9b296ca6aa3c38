/*
 * Keeps the Unity scene in step with the game engine's world snapshots for a match. Each
 * RenderFrame pass does two things. It moves or creates actors, and it reconciles dropped items,
 * drop boxes, traps and sprays against five dictionaries keyed by engine id, creating or
 * destroying scene objects as needed. Separate public entry points handle one-off events such as
 * kills, melee, throws, explosions, shots, consumption, spray and trap triggers, and zone stages,
 * producing ragdolls, animations, sounds and damage numbers. For the local player it subscribes to
 * joystick, overlap, noise, throw, crouch and fire streams, so input moves the actor at once and
 * is forwarded as packets through HiveWireBehaviour. Sibling components are fetched in Awake, so
 * every entry point assumes Awake has already run on this GameObject.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Boxes;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Behaviours.Zone;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Sources.Behaviours.Items;
using ObvaRix.Mars.Sources.Util;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Tracking;
using ObvaRix.Mars.Util;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Assets.Sources.Scenes.Hive
{
    public class HiveRenderBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Item definition id compared against the kill's item definition in RenderKill; a match
        /// selects the stronger ragdoll push range.
        /// </summary>
        private const string GrenadeDefId = "3000";
        /// <summary>
        /// Used as the absolute height for spawned items, replacing the engine's y coordinate
        /// rather than scaling it.
        /// </summary>
        private const float ItemLiftFactor = .25f;
        /// <summary>
        /// Animator trigger names used by RenderConsume to start and end the consume animation on
        /// an actor.
        /// </summary>
        private const string AnimationConsumeStartKey = "HealingStart";
        private const string AnimationConsumeEndKey = "HealingEnd";
        /// <summary>
        /// Seconds after which RenderConsume fires the end trigger, regardless of the item's own
        /// ConsumeTime.
        /// </summary>
        private const float AnimationConsumeDelay = 4f;

        /// <summary>
        /// A single prefab serves both the local and remote actors; the two differ only in how
        /// RenderLocalActor and RenderRemoteActor initialize and subscribe to it.
        /// </summary>
        [SerializeField] private GameObject renderActorPrefab;
        [SerializeField] private GameObject ragdollActorPrefab;
        [SerializeField] private GameObject dropBoxPrefab;
        /// <summary>
        /// Hidden in Awake and first shown by LayoutStage; AdjustSqueeze checks its activeSelf to
        /// decide whether squeezes apply.
        /// </summary>
        [SerializeField] private GameObject zoneObject;

        /// <summary>
        /// Emits once each time RenderLocalActor finishes registering the local actor, exposed to
        /// other code as ActorRenderListener.
        /// </summary>
        private readonly ISubject<Unit> actorRenderSubject = new Subject<Unit>();

        /// <summary>
        /// Scene object per actor identity. Entries are added on first sight in a frame and removed
        /// only in RenderKill, so an actor absent from a frame stays here and is marked occluded
        /// instead.
        /// </summary>
        private readonly Dictionary<byte, GameObject> renderActors =
            new Dictionary<byte, GameObject>();

        /// <summary>
        /// The item, box, trap and spray maps are reconciled on every frame: ids missing from the
        /// frame are destroyed and unknown ids are instantiated.
        /// </summary>
        private readonly Dictionary<string, GameObject> renderItems =
            new Dictionary<string, GameObject>();

        private readonly Dictionary<string, GameObject> renderBoxes =
            new Dictionary<string, GameObject>();

        private readonly Dictionary<string, GameObject> renderSprays =
            new Dictionary<string, GameObject>();

        private readonly Dictionary<string, GameObject> renderTraps =
            new Dictionary<string, GameObject>();

        /// <summary>
        /// Identities that have been turned into ragdolls. RenderFrame skips them, so a frame that
        /// still lists a dead actor does not recreate it; nothing in this class removes an entry.
        /// </summary>
        private readonly List<byte> ragdollLock = new List<byte>();

        private SimpleCameraBehaviour simpleCameraBehaviour;
        private ActorBehaviours actorBehaviours;
        private HiveWireBehaviour wireBehaviour;
        private HiveUiBehaviour uiBehaviour;
        private ZoneBehaviour zoneBehaviour;
        private MapBehaviour mapBehaviour;
        private SprayBehaviour sprayBehaviour;

        [UsedImplicitly]
        private void Awake()
        {
            wireBehaviour = GetComponent<HiveWireBehaviour>();
            uiBehaviour = GetComponent<HiveUiBehaviour>();
            simpleCameraBehaviour = GetComponent<SimpleCameraBehaviour>();
            mapBehaviour = GetComponent<MapBehaviour>();
            sprayBehaviour = GetComponent<SprayBehaviour>();

            // The zone starts disabled so AdjustSqueeze ignores squeezes until LayoutStage has run
            // at least once.
            zoneBehaviour = zoneObject.GetComponent<ZoneBehaviour>();
            zoneBehaviour.EnableZone(false);
        }

        [UsedImplicitly]
        private void Start()
        {
            // Bodies on the Ragdoll layer pass through objects on the Actor layer, so a ragdoll
            // spawned where an actor died does not collide with living actors.
            var actorLayer = LayerMask.NameToLayer("Actor");
            var ragdollLayer = LayerMask.NameToLayer("Ragdoll");

            Physics.IgnoreLayerCollision(actorLayer, ragdollLayer);
        }

        /// <summary>
        /// Read from storage on every access rather than cached, so it reflects the current value
        /// in SimpleStorage.
        /// </summary>
        private byte LocalIdentity =>
            SimpleStorage.Instance.LocalIdentity;

        /// <summary>
        /// Set true when the local actor starts consuming and false when it ends. The movement
        /// joystick handler uses it to send a consume cancel when the player moves.
        /// </summary>
        private bool Consuming { get; set; }

        /// <summary>
        /// Returns the live dictionary itself; RenderLocalActor hands this same reference to the
        /// local ActorVisibilityBehaviour, so it sees later additions and removals.
        /// </summary>
        public Dictionary<byte, GameObject> Actors => renderActors;
        public IObservable<Unit> ActorRenderListener => actorRenderSubject;

        [CanBeNull]
        public GameObject FindActor(byte identity)
        {
            return renderActors.GetSafe(identity);
        }

        [CanBeNull]
        public GameObject FindLocalActor()
        {
            return renderActors.GetSafe(LocalIdentity);
        }

        /// <summary>
        /// Order matters here. Occlusion is applied first, against the actors already rendered.
        /// Existing actors are then moved and new ones created, and the four item-like collections
        /// are reconciled last.
        /// </summary>
        public void RenderFrame(FrameWrapper frameWrapper)
        {
            var world = frameWrapper.World;

            // Runs before the loop, so actors created later in this call are not checked until the
            // next frame.
            RenderActorsOcclusion(world.Actors);

            if (!world.Actors.IsNullOrEmpty())
            {
                foreach (var actor in world.Actors)
                {
                    // Killed actors stay skipped even if the engine keeps sending them, which
                    // stops a second body from appearing after the ragdoll.
                    if (ragdollLock.Contains(actor.Identity))
                    {
                        continue;
                    }

                    if (renderActors.ContainsKey(actor.Identity))
                    {
                        // The local actor is snapped to the engine orientation only while
                        // Timeline.StartsAfter is positive. Otherwise its position comes from
                        // local joystick input, while remote actors always move smoothly towards
                        // the frame orientation.
                        UpdateFrameActor(actor, frameWrapper.Timeline.StartsAfter > 0);
                        UpdateActorActiveWeapon(actor);
                    }
                    else
                    {
                        // Failures are caught and logged inside InstantiateFrameActor, so one bad
                        // actor does not stop the rest of the frame.
                        InstantiateFrameActor(actor);
                    }
                }
            }

            RenderItems(world.Items);
            RenderBoxes(world.Boxes);
            RenderTraps(world.Traps);
            RenderSprays(world.Sprays);
        }

        /// <summary>
        /// A ragdoll is built only when the killed actor has a scene object; if only the killer is
        /// known, the method does nothing.
        /// </summary>
        public void RenderKill(Kill kill)
        {
            var killerActor = FindActor(kill.Killer);
            var killedActor = FindActor(kill.Target);


            if (null == killerActor && null == killedActor)
            {
                return;
            }

            if (null != killedActor)
            {
                // The identity is locked before the actor is destroyed below, so following frames
                // skip it instead of re-instantiating it.
                ragdollLock.Add(kill.Target);
                var killedTransform = killedActor.transform;
                var ragdollActor = Instantiate(ragdollActorPrefab,killedTransform.position,killedTransform.rotation);

                var ragdollBehaviour = ragdollActor.GetComponent<ActorRagdollBehaviour>();
                var ragdollSource = ragdollBehaviour.GetComponent<AudioSource>();

                var db = SimpleStorage.Instance.Db;
                // First throws when the hive roster has no entry with this identity, which aborts
                // the kill rendering before the original actor is destroyed.
                var targetActor = db.Hive.Actors.First(actor => actor.Identity == kill.Target);

                ragdollBehaviour.ApplyOutfit(targetActor);

                if (null != killerActor)
                {
                    var targetItemDef = db.FindItemDef(kill.ItemId);
                    // A null definition makes the comparison false and picks the normal range. For
                    // example, a grenade kill pushes the hips with 14000 to 18000 along the
                    // killer's facing, and any other item uses 4000 to 8000.
                    var force = GrenadeDefId == targetItemDef?.Id
                        ? RichRandom.NextRange(14000, 18000)
                        : RichRandom.NextRange(4000, 8000);

                    ragdollBehaviour.Hips.AddForce(killerActor.transform.forward * force);

                    Kills.Instance.Track(kill.Killer, kill.Target);
                    
                    SoundsManagerBehaviour.PlaySound(
                        Sound.DeathBulletClip,
                        ragdollSource,
                        WxScene.Hive
                    );
                }
                else
                {
                    // With no killer on screen, the push uses a smaller 2000 to 4000 force in a
                    // random direction relative to the dead actor.
                    var randomForce = RichRandom.NextRange(2000, 4000);
                    ragdollBehaviour.Hips.AddForce(
                        RichRandom.RandomDirection(killedActor.transform) * randomForce
                    );

                    Kills.Instance.Track(54, kill.Target);

                    SoundsManagerBehaviour.PlaySound(
                        Sound.DeathClip,
                        ragdollSource,
                        WxScene.Hive
                    );
                }

                // The killed actor's noise input is unregistered by its id before the object is
                // destroyed, then the dictionary entry is dropped so FindActor returns null for
                // this identity.
                var noiseInput = killedActor.GetComponent<NoiseInputBehaviour>();
                var noiseRepository = NoiseRepositoryBehaviour.Instance;

                noiseRepository.Remove(noiseInput.Id);

                renderActors.Remove(kill.Target);
                Destroy(killedActor);
            }
        }

        /// <summary>
        /// Used both for the local player's own melee, where melee is null, and for received
        /// packets. Only the local attacker sends the packet, so replaying a remote melee does not
        /// echo it back to the server.
        /// </summary>
        public void RenderMelee(byte whoIdentity, [CanBeNull] Melee melee = null)
        {
            var whoActor = FindActor(whoIdentity);
            if (null != whoActor)
            {
                var db = SimpleStorage.Instance.Db;
                var actorMeleeBehaviour = whoActor.GetComponent<ActorMeleeBehaviour>();

                // Without a packet, the target is whoever the attacker's melee collider overlaps
                // first.
                var whatIdentity = melee?.TargetIdentity ?? actorMeleeBehaviour.FirstOverlapIdentity;

                whoActor.GetComponent<ActorUiBehaviour>().RenderProgress(.7f);
                // The swing always uses the settings' default melee definition, whatever weapon
                // the attacker holds.
                actorMeleeBehaviour.Execute(db.SettingsDef.DefaultMlee);

                var whoSource = whoActor.GetComponent<AudioSource>();

                SoundsManagerBehaviour.PlaySound(
                    Sound.KnifeClip,
                    whoSource,
                    WxScene.Hive
                );

                if (whoIdentity == LocalIdentity)
                {
                    wireBehaviour.SendMelee(whatIdentity);
                    uiBehaviour.OnCooldownMeleeButton();
                }

                // Only the local player gets the screen damage indicator, and only when it is the
                // target.
                if (whatIdentity == LocalIdentity)
                {
                    GetComponent<DamageIndicatorBehaviour>().Render();
                }

                var whatActor = FindActor(whatIdentity);
                if (null != whatActor)
                {
                    var whatUi = whatActor.GetComponent<ActorUiBehaviour>();
                    var itemDef = db.FindItemDef(db.SettingsDef.DefaultMlee);
                    if (null != itemDef)
                    {
                        // The number shown is the default melee definition's DamageMultiplier
                        // formatted with the invariant culture, so 1.5 renders as "1.5" on every
                        // locale; it is not taken from the packet.
                        var damage = itemDef.DamageMultiplier;
                        var sourceWhat = whatActor.GetComponent<AudioSource>();

                        SoundsManagerBehaviour.PlaySound(
                            Sound.HitKnifeClip,
                            sourceWhat,
                            WxScene.Hive
                        );

                        whatUi.RenderDamage(
                            damage.ToString(CultureInfo.InvariantCulture),
                            Color.yellow
                        );
                    }
                }
            }
        }

        /// <summary>
        /// The first call enables the zone. A null stage only does that, while a non-null stage
        /// must exist in the hive stage list, because First throws otherwise.
        /// </summary>
        public void LayoutStage(Engine.Models.Packets.Triggers.Stage stage)
        {
            if (!zoneObject.activeSelf)
            {
                zoneBehaviour.EnableZone(true);
            }

            var db = SimpleStorage.Instance.Db;
            if (null != stage)
            {
                var currentStage = db.Hive.Stages.First(s => s.Id == stage.Id);
                // When the stage has no NextId, the zone renders with a null next stage.
                var nextStage = null != stage.NextId
                    ? db.Hive.Stages.First(s => s.Id == stage.NextId)
                    : null;

                zoneBehaviour.Render(currentStage, nextStage);
                mapBehaviour.Render(currentStage);
            }
        }

        /// <summary>
        /// Squeezes arriving before the first LayoutStage are dropped because the zone object is
        /// still inactive.
        /// </summary>
        public void AdjustSqueeze(Squeeze squeeze)
        {
            if (zoneObject.activeSelf)
            {
                zoneBehaviour.Adjust(squeeze);
                mapBehaviour.Adjust(squeeze);
            }
        }

        /// <summary>
        /// Spray and trap triggers both animate through the actor's ActorTrapBehaviour. Triggers
        /// for missing or occluded actors are ignored, so a remote player out of view makes no
        /// sound.
        /// </summary>
        public void RenderSprayTrigger(Spray sprayTrigger)
        {
            var targetActor = FindActor(sprayTrigger.Identity);
            var isLocalPlayer = LocalIdentity == sprayTrigger.Identity;
            
            if (null == targetActor || targetActor.GetComponent<ActorBehaviour>().Occluded)
            {
                return;
            }

            var source = targetActor.GetComponent<AudioSource>();
            var actorSprayBehaviour = targetActor.GetComponent<ActorTrapBehaviour>();

            // State 1 starts the spray sound, audible up to distance 20, and the animation. Every
            // other state stops whatever the actor's AudioSource is playing and ends the
            // animation.
            if (1 == sprayTrigger.State)
            {
                SoundsManagerBehaviour.PlaySound(
                    Sound.Spray,
                    source,
                    WxScene.Hive,
                    isMusic: false,
                    distance: 20f
                );

                if (isLocalPlayer)
                {
                    actorSprayBehaviour.AnimateSelf(true, 0f);
                }
                else
                {
                    actorSprayBehaviour.AnimateRemote(true, 24f);
                }
            }
            else
            {
                source.Stop();
                if (isLocalPlayer)
                {
                    // Only state 3 on the local player also starts the spray delay in the UI;
                    // remote players never touch the UI.
                    if (3 == sprayTrigger.State)
                    {
                        uiBehaviour.SetSprayDelay();
                    }

                    actorSprayBehaviour.AnimateSelf(false, 0f);
                }
                else
                {
                    actorSprayBehaviour.AnimateRemote(false, 24f);
                }
            }
        }

        public void RenderTrapTrigger(Trap trapTrigger)
        {
            var targetActor = FindActor(trapTrigger.Identity);
            var isLocalPlayer = LocalIdentity == trapTrigger.Identity;
            
            if (null == targetActor || targetActor.GetComponent<ActorBehaviour>().Occluded)
            {
                return;
            }
            
            var actorTrapBehaviour = targetActor.GetComponent<ActorTrapBehaviour>();

            // For the local player, the setup animation length is the SetupDelay of the first
            // inventory item whose definition kind is "trap". With no such item, or no engine
            // actor, it falls back to 0.
            if (1 == trapTrigger.State)
            {
                if (isLocalPlayer)
                {
                    var db = SimpleStorage.Instance.Db;
                    var actor = WorldProvider.Instance.CurrentWorld.FindActor(trapTrigger.Identity);
                    var item = actor?.Inventory?.
                        FirstOrDefault(inventoryItem => db.FindItemDef(inventoryItem)?.Kind == "trap");
                    
                    actorTrapBehaviour.AnimateSelf(true, db.FindItemDef(item)?.SetupDelay ?? 0f);
                }
                else
                {
                    actorTrapBehaviour.AnimateRemote(true, 24f);
                }
            }
            else
            {
                if (isLocalPlayer)
                {
                    actorTrapBehaviour.AnimateSelf(false, 0f);
                }
                else
                {
                    actorTrapBehaviour.AnimateRemote(false, 24f);
                }
            }
        }

        /// <summary>
        /// The local actor is moved only by snapping, and only when allowSelfUpdate is true; remote
        /// actors always get a smooth Move.
        /// </summary>
        private void UpdateFrameActor(Actor actor, bool allowSelfUpdate)
        {
            if (LocalIdentity == actor.Identity)
            {
                if (allowSelfUpdate)
                {
                    UpdateActorOrientation(actor, true);
                }
            }
            else
            {
                UpdateActorOrientation(actor);
            }
        }

        private void UpdateActorOrientation(Actor actor, bool isSnap = false)
        {
            var renderActor = renderActors.GetSafe(actor.Identity);
            if (null != renderActor)
            {
                var transformBehaviour = renderActor.GetComponent<ActorTransformBehaviour>();
                if (isSnap)
                {
                    transformBehaviour.Snap(actor.Orientation);
                }
                else
                {
                    transformBehaviour.Move(actor.Orientation);
                }
            }
        }

        /// <summary>
        /// If creation throws before the actor is added to renderActors, its identity stays unknown
        /// and the next frame tries again.
        /// </summary>
        private void InstantiateFrameActor(Actor actor)
        {
            try
            {
                if (LocalIdentity == actor.Identity)
                {
                    RenderLocalActor(actor);
                }
                else
                {
                    RenderRemoteActor(actor);
                }
            }
            catch (Exception exception)
            {
                WxLogger.Err(exception);
            }
        }

        /// <summary>
        /// Equip runs only when the active weapon's id differs from the equipped one, so the weapon
        /// model is not rebuilt every frame. A frame with no active weapon clears the hands.
        /// </summary>
        private void UpdateActorActiveWeapon(Actor actor)
        {
            var db = SimpleStorage.Instance.Db;
            var renderActor = FindActor(actor.Identity);
            var itemsStorage = ItemsStorageBehaviour.Instance;
            if (null != renderActor)
            {
                if (null != actor.ActiveWeapon)
                {
                    var item = actor.ActiveWeapon;
                    var inventoryBehaviour = renderActor.GetComponent<ActorInventoryBehaviour>();

                    if (inventoryBehaviour.CurrentItemId == null || inventoryBehaviour.CurrentItemId != item.Id)
                    {
                        var itemDef = db.FindItemDef(item);
                        if (null != itemDef)
                        {
                            inventoryBehaviour.Equip(itemsStorage.PrefabByDefId(itemDef.Id), item);
                        }
                    }
                }
                else
                {
                    renderActor.GetComponent<ActorInventoryBehaviour>().Clear();
                }
            }
        }

        /// <summary>
        /// Builds and wires the player's own actor. It is initialized with both local flags true,
        /// and its input, overlap, noise, throw, fire, crouch and step streams are routed to this
        /// class's handlers.
        /// </summary>
        private void RenderLocalActor(Actor engineActor)
        {
            var position = engineActor.Orientation.Position.ToVector();
            var rotation = engineActor.Orientation.Rotation.ToQuaternion();
            var localActor = Instantiate(renderActorPrefab, position, rotation);
            localActor.name = engineActor.ObjectName();

            var db = SimpleStorage.Instance.Db;
            var targetActor = db.Hive.Actors.First(actor => actor.Identity == engineActor.Identity);

            // The behaviours bundle is created from the first local actor instance and reused on
            // any later call.
            if (null == actorBehaviours)
            {
                actorBehaviours = ActorBehaviours.NewInstance(localActor);
            }

            actorBehaviours.ActorBehaviour.Initialize(engineActor, db, true, true);
            actorBehaviours.ActorBehaviour.ApplyOutfit(targetActor);

            // Only the local actor's heard noises, fired buffers and throws reach the UI and the
            // wire; remote actors get none of these subscriptions.
            actorBehaviours.NoiseInputBehaviour.Listener
                .Subscribe(OnActorNoiseReceived);

            actorBehaviours.ActorWeaponBehaviour.BufferListener
                .Subscribe(OnProjectilesBuffer);

            actorBehaviours.ActorWeaponBehaviour.FireCameraEffect
                .Subscribe(isFire => { OnLocalActorFireCameraEffect(actorBehaviours); });

            actorBehaviours.ActorThrowBehaviour.ThrowListener
                .Subscribe(OnThrow);

            actorBehaviours.ActorCrouchBehaviour.CrouchListener
                .Subscribe(isCrouch => OnLocalActorCrouch(isCrouch,actorBehaviours));

            // The joysticks live in the UI and outlive the actor, so these subscriptions are tied
            // to localActor with AddTo and end when that GameObject is destroyed.
            uiBehaviour.TransformJoystick.InputListener
                .Subscribe(input => { OnLocalActorTransformJoystick(input, engineActor, actorBehaviours); })
                .AddTo(localActor);

            uiBehaviour.RotateJoystick.InputListener
                .Subscribe(input => { OnLocalActorRotateJoystick(input, actorBehaviours); })
                .AddTo(localActor);

            actorBehaviours.ActorInventoryBehaviour.OverlapEnterListener
                .Subscribe(OnItemsOverlapEnter)
                .AddTo(localActor);

            actorBehaviours.ActorInventoryBehaviour.OverlapLeftListener
                .Subscribe(OnItemsOverlapLeft)
                .AddTo(localActor);

            // Melee overlap detection is switched on only for the local actor, which drives the
            // melee button and the default target in RenderMelee.
            actorBehaviours.ActorMeleeBehaviour.OverlapEnabled = true;

            actorBehaviours.ActorMeleeBehaviour.OverlapEnterListener
                .Subscribe(OnMeleeOverlapEnter)
                .AddTo(localActor);

            actorBehaviours.ActorMeleeBehaviour.OverlapLeftListener
                .Subscribe(OnMeleeOverlapLeft)
                .AddTo(localActor);

            actorBehaviours.ActorVisibilityBehaviour.Actors = Actors;

            // Registered before the camera and step wiring, so FindLocalActor already returns this
            // object when ActorRenderListener fires below.
            renderActors.Add(LocalIdentity, localActor);

            simpleCameraBehaviour.Initialize(localActor);
            
            actorBehaviours.ActorTransformBehaviour.StepListener
                .Subscribe(isLeft=>OnLocaActorStep(isLeft,actorBehaviours.ActorTransformBehaviour,actorBehaviours.ActorVisibilityBehaviour));

            actorRenderSubject.OnNext(Unit.Default);
        }

        /// <summary>
        /// Remote actors are initialized with both local flags false plus an ally flag from the
        /// hive data. Their shots and noises arrive through RenderProjectileBuffer rather than
        /// local subscriptions.
        /// </summary>
        private void RenderRemoteActor(Actor engineActor)
        {
            var position = engineActor.Orientation.Position.ToVector();
            var rotation = engineActor.Orientation.Rotation.ToQuaternion();
            var remoteActor = Instantiate(renderActorPrefab, position, rotation);
            remoteActor.name = engineActor.ObjectName();

            var actorBehaviour = remoteActor.GetComponent<ActorBehaviour>();
            var actorTransformBehaviour = remoteActor.GetComponent<ActorTransformBehaviour>();
            var actorWeaponBehaviour = remoteActor.GetComponent<ActorWeaponBehaviour>();
            var actorVisibilityBehaviour = remoteActor.GetComponent<ActorVisibilityBehaviour>();
            var actorCrouchBehaviour = remoteActor.GetComponent<ActorCrouchBehaviour>();

            var db = SimpleStorage.Instance.Db;
            var targetActor = db.Hive.Actors.First(actor => actor.Identity == engineActor.Identity);

            var ally = db.Hive.Allies(engineActor.Identity, LocalIdentity);

            actorBehaviour.Initialize(engineActor, db, false, false, ally);
            actorBehaviour.ApplyOutfit(targetActor);
            
            // Debug drawing and the fog-of-war render are turned off for every remote weapon.
            actorWeaponBehaviour.SetDebug(false);
            actorWeaponBehaviour.SetRenderFow(false);
            
            actorTransformBehaviour.StepListener
                .Subscribe(isLeft=>OnLocaActorStep(isLeft,actorTransformBehaviour,actorVisibilityBehaviour));

            // A remote actor's crouch stream is mirrored straight into its transform behaviour,
            // without the joystick checks applied to the local actor.
            actorCrouchBehaviour.CrouchListener
                .Subscribe(crouch=>actorTransformBehaviour.CrouchEnabled = crouch);
            
            // Only non-allied remote actors emit noise, so teammates' steps do not show up as
            // noise indicators.
            if (!actorBehaviour.Ally)
            {
                actorTransformBehaviour.EnableNoiseEmitter();
            }

            renderActors.Add(engineActor.Identity, remoteActor);

            // The noise repository is refreshed after the actor is registered, so it can include
            // the new actor's emitter.
            NoiseRepositoryBehaviour.Instance.Refresh();

            if (ally)
            {
                uiBehaviour.InitializeAlly();
            }
        }

        /// <summary>
        /// Reconciles items in two passes. For example, with {a, b} rendered and a frame of {b, c},
        /// a is destroyed, b is left untouched and c is instantiated. A null list counts as empty
        /// and destroys everything, and items already on screen are never repositioned.
        /// </summary>
        private void RenderItems(List<WorldItem> worldItems)
        {
            var items = worldItems ?? new List<WorldItem>();
            var itemsStorage = ItemsStorageBehaviour.Instance;
            var db = SimpleStorage.Instance.Db;

            if (!renderItems.IsNullOrEmpty())
            {
                // ToList takes a snapshot, so entries can be removed from the dictionary while it
                // is being iterated.
                renderItems.ToList().ForEach(pair =>
                {
                    if (items.All(item => item.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderItems.Remove(pair.Key);
                    }
                });
            }

            items.ForEach(item =>
            {
                // Null items, items with null ids and items with no definition are skipped
                // silently, and are retried on the next frame because they were never added.
                if (null != item && null != item.Id)
                {
                    if (renderItems.ContainsKey(item.Id))
                    {
                        return;
                    }

                    var itemDef = db.FindItemDef(item);
                    if (null == itemDef)
                    {
                        return;
                    }

                    // Dynamic item ids get a prefab built from the item itself, while all others
                    // use the prefab registered for their definition id.
                    var prefab = DynamicItems.IsDynamic(item.Id)
                        ? itemsStorage.DynamicPrefabOf(item)
                        : itemsStorage.PrefabByDefId(itemDef.Id);

                    var position = item.Orientation.Position.ToVector();
                    var rotation = item.Orientation.Rotation.ToQuaternion();

                    position.y = ItemLiftFactor;
                    var instance = Instantiate(prefab, position, rotation);
                    instance.name = item.ObjectName();

                    var behaviour = instance.GetComponent<ItemBehaviour>();
                    if (null != behaviour)
                    {
                        behaviour.Initialize(item);
                    }


                    renderItems.Add(item.Id, instance);
                }
            });
        }

        /// <summary>
        /// Follows the same two-pass reconcile as RenderItems. Boxes are placed at height 0.1 with
        /// no rotation, whatever their engine orientation.
        /// </summary>
        private void RenderBoxes(List<DropBox> dropBoxes)
        {
            var boxes = dropBoxes ?? new List<DropBox>();
            if (!renderBoxes.IsNullOrEmpty())
            {
                renderBoxes.ToList().ForEach(pair =>
                {
                    if (boxes.All(item => item.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderBoxes.Remove(pair.Key);
                    }
                });
            }


            boxes.ForEach(box =>
            {
                if (renderBoxes.ContainsKey(box.Id))
                {
                    return;
                }

                var position = box.Orientation.Position.ToVector();

                var positionGround = new Vector3(position.x, 0.1f, position.z);
                var instance = Instantiate(dropBoxPrefab, positionGround, Quaternion.identity);
                instance.name = box.ObjectName();

                var behaviour = instance.GetComponent<DropBoxBehaviour>();
                behaviour.Initialize(box);

                renderBoxes.Add(box.Id, instance);
            });
        }

        /// <summary>
        /// Reconciles trap objects by id, then runs a visibility pass on every remaining trap
        /// against the local player's position.
        /// </summary>
        private void RenderTraps(List<TrapHook> trapHooks)
        {
            var traps = trapHooks ?? new List<TrapHook>();
            var itemsStorage = ItemsStorageBehaviour.Instance;
            var db = SimpleStorage.Instance.Db;

            if (!renderTraps.IsNullOrEmpty())
            {
                renderTraps.ToList().ForEach(pair =>
                {
                    if (traps.All(s => s.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderTraps.Remove(pair.Key);
                    }
                });
            }

            traps.ForEach(trap =>
            {
                // A trap is skipped and retried on later frames when its definition or prefab is
                // missing.
                if (!renderTraps.ContainsKey(trap.Id))
                {
                    var itemDef = db.FindItemDef(trap.ItemId);
                    if (null == itemDef)
                    {
                        return;
                    }
                    
                    var prefab = itemsStorage.PrefabByDefId(itemDef.Id);
                    if (null == prefab)
                    {
                        return;
                    }
                    
                    // Every trap is spawned with the zero orientation's rotation; only the engine
                    // position is used.
                    var rotation = Orientation.Zero.Rotation.ToQuaternion();
                    var position = trap.Position.ToVector();

                    var instance = Instantiate(prefab, position, rotation);
                    instance.name = trap.ObjectName();

                    var weaponBehaviour = instance.GetComponent<WeaponBehaviour>();
                    weaponBehaviour.SetRootColliderEnabled(true);
                    
                    renderTraps.Add(trap.Id, instance);
                }
            });

            renderTraps.ToList().ForEach(trapPair =>
            {
                var trapBehaviour = trapPair.Value.GetComponent<TrapBehaviour>();
                
                var foundTrap = traps.FirstOrDefault(t => t.Id == trapPair.Key);

                if (null == foundTrap)
                {
                    return;
                }

                // Traps laid by the local player or the ally are always visible and blink once
                // revealed. Enemy traps appear only inside the definition's DetectRadius.
                var allyActor = db.Hive.FindAlly(LocalIdentity);
                var isAlly = null != allyActor && foundTrap.Emitter == allyActor.Identity;

                if (foundTrap.Emitter == LocalIdentity || isAlly)
                {
                    if (!trapBehaviour.IsVisible)
                    {
                        trapBehaviour.Visible(true);
                        trapBehaviour.Blink(true);
                    }
                }
                else
                {
                    // When the local actor has no scene object, for example after death, enemy
                    // trap visibility stays as it was.
                    var foundActor = FindActor(LocalIdentity);
                    var foundItemDef = db.FindItemDef(foundTrap.ItemId);
                    if (null != foundItemDef && null != foundActor)
                    {
                        var actorPosition = foundActor.transform.position;
                        var trapPosition = trapPair.Value.transform.position;
                        var distance = Vector3.Distance(actorPosition, trapPosition);

                        // For example, with DetectRadius 5 and BlastRadius 3, reaching distance 4
                        // shows the trap and makes it blink with no effects. If the player first
                        // comes within distance 2, the effects also start. Effects start only on
                        // the frame the trap becomes visible, so stepping from 4 to 2 afterwards
                        // does not start them.
                        if (distance <= foundItemDef.DetectRadius)
                        {
                            if (!trapBehaviour.IsVisible)
                            {
                                trapBehaviour.Visible(true);
                                trapBehaviour.Blink(true);
                                if (distance <= foundItemDef.BlastRadius)
                                {
                                    trapBehaviour.StartEffects(foundItemDef.DetonationDelay,foundItemDef.BlastRadius);
                                }
                            }
                        }
                        else
                        {
                            // Walking back out of detect range hides the trap again, so it can be
                            // revealed a second time later.
                            if (trapBehaviour.IsVisible)
                            {
                                trapBehaviour.Visible(false);
                                trapBehaviour.Blink(false);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Follows the same two-pass reconcile as the other collections, drawing each new spray
        /// through SprayBehaviour with the emitter's SpraySkin.
        /// </summary>
        private void RenderSprays(List<SprayDraw> sprayDraws)
        {
            var sprays = sprayDraws ?? new List<SprayDraw>();

            if (!renderSprays.IsNullOrEmpty())
            {
                renderSprays.ToList().ForEach(pair =>
                {
                    if (sprays.All(s => s.Id != pair.Key))
                    {
                        Destroy(pair.Value);
                        renderSprays.Remove(pair.Key);
                    }
                });
            }

            sprays.ForEach(spray =>
            {
                if (!renderSprays.ContainsKey(spray.Id))
                {
                    var world = WorldProvider.Instance.CurrentWorld;
                    var actor = world.FindActor(spray.Emitter);
                    var hiveActor = SimpleStorage.Instance.Db.Hive.Actors
                        .FirstOrDefault(a => a.Identity == spray.Emitter);

                    // A spray is created only when the emitter exists both in the current engine
                    // world and in the hive roster. Otherwise it is not registered and is retried
                    // on the next frame.
                    if (null != actor && null != hiveActor)
                    {
                        var instance = sprayBehaviour.Render(spray.Position, hiveActor.SpraySkin);
                        instance.name = spray.ObjectName();

                        renderSprays.Add(spray.Id, instance);
                    }
                }
            });
        }

        /// <summary>
        /// Actors absent from the frame are marked occluded, and occluded actors that reappear are
        /// restored at the frame's orientation. A null list changes nothing, while an empty list
        /// occludes every rendered actor.
        /// </summary>
        private void RenderActorsOcclusion(List<Actor> actors)
        {
            if (null != actors)
            {
                foreach (var renderActorPair in renderActors)
                {
                    var renderActor = renderActorPair.Value;
                    var actorBehaviour = renderActor.GetComponent<ActorBehaviour>();
                    if (null != actorBehaviour)
                    {
                        var foundActor = actors.FirstOrDefault(a => a.Identity == renderActorPair.Key);
                        if (null != foundActor)
                        {
                            if (actorBehaviour.Occluded)
                            {
                                actorBehaviour.SetOccluded(false, foundActor.Orientation);
                            }
                        }
                        else
                        {
                            if (!actorBehaviour.Occluded)
                            {
                                actorBehaviour.SetOccluded(true, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a take request only and changes nothing locally. An explicit id is looked up in
        /// the current world, and otherwise the first overlapped item is used. If neither resolves
        /// to an item with an id, a warning is logged.
        /// </summary>
        public void TakeItem(byte whoIdentity, string whatId = null)
        {
            var worldProvider = WorldProvider.Instance;

            var actor = FindActor(whoIdentity);
            if (null != actor)
            {
                var inventoryBehaviour = actor.GetComponent<ActorInventoryBehaviour>();
                var firstOverlapItem = string.IsNullOrEmpty(whatId)
                    ? inventoryBehaviour.FirstOverlapItem
                    : new ActorInventoryBehaviour.OverlapItem(worldProvider.CurrentWorld.FindItem(whatId));

                if (null != firstOverlapItem?.Item && !string.IsNullOrEmpty(firstOverlapItem.Item.Id))
                {
                    wireBehaviour.SendTake(firstOverlapItem.Item.Id);
                }
                else
                {
                    WxLogger.Warn($"First overlap is null -> who: {whoIdentity} what: {whatId}");
                }
            }
        }

        /// <summary>
        /// Sends a take for a random overlapped item that counts as automatic, and returns true if
        /// one was sent so the caller can skip showing the nearby list.
        /// </summary>
        private bool TryTakeItemsAutomatic(byte whoIdentity)
        {
            var actor = FindActor(whoIdentity);
            if (null != actor)
            {
                var inventoryBehaviour = actor.GetComponent<ActorInventoryBehaviour>();
                var overlapItem = inventoryBehaviour.RandomAutomaticOverlapItem;
                if (null != overlapItem)
                {
                    wireBehaviour.SendTake(overlapItem.Item.Id);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The local actor's own throws are skipped here; they are animated by its
        /// ActorThrowBehaviour, whose ThrowListener feeds OnThrow.
        /// </summary>
        public void RenderThrowTrigger(Throw throwTrigger)
        {
            var actor = FindActor(throwTrigger.Identity);
            if (null != actor && throwTrigger.Identity != LocalIdentity)
            {
                var throwBehaviour = actor.GetComponent<ActorThrowBehaviour>();
                throwBehaviour.ThrowAt(throwTrigger.Position.ToVector());
            }
        }

        /// <summary>
        /// The explosion visual needs both the Render flag and a known thrower. Damage feedback
        /// comes next and runs even when the thrower is unknown.
        /// </summary>
        public void RenderExplodeTrigger(Explode explode)
        {
            var actor = FindActor(explode.Identity);
            if (explode.Render && null != actor)
            {
                var position = explode.Position.ToVector();
                var throwBehaviour = actor.GetComponent<ActorThrowBehaviour>();
                throwBehaviour.ExplodeAt(position);
            }

            if (explode.Targets.IsNullOrEmpty())
            {
                return;
            }

            foreach (var target in explode.Targets.ToList())
            {
                GameObject otherActor = null;
                // Only the local player, and only when it is not the thrower, gets the indicator
                // and the red damage number; every other target is ignored. The damage number uses
                // the current culture's formatting.
                if (target == LocalIdentity && target != explode.Identity)
                {
                    otherActor = FindActor(target);
                    GetComponent<DamageIndicatorBehaviour>().Render();
                }
                
                if (null != otherActor)
                {
                    var otherUi = otherActor.GetComponent<ActorUiBehaviour>();
                    otherUi.RenderDamage(explode.Damage.ToString(), Color.red, true);
                }
            }
        }

        /// <summary>
        /// Replays another player's shots or echoes the local player's shots. It does nothing
        /// without both a scene object and an engine actor, or without a rendered weapon in hand.
        /// </summary>
        public void RenderProjectileBuffer(byte whoIdentity, ProjectilesBuffer buffer)
        {
            var db = SimpleStorage.Instance.Db;
            var worldProvider = WorldProvider.Instance;

            var actor = FindActor(whoIdentity);
            var engineActor = worldProvider.CurrentWorld.FindActor(whoIdentity);
            
            if (null != actor && null != engineActor)
            {
                var weaponBehaviour = actor.GetComponent<ActorWeaponBehaviour>();
                var inventoryBehaviour = actor.GetComponent<ActorInventoryBehaviour>();

                var render = inventoryBehaviour.GetCurrentRender();

                if (null == render)
                {
                    return;
                }

                var renderItem = render.GetComponent<WeaponBehaviour>();
                var actorNoise = actor.GetComponent<NoiseOutputBehaviour>();
                var weaponItemDef = db.FindItemDef(renderItem.CurrentItem);
                var noiseLength = weaponItemDef?.FireNoiseLevel ?? 0f;

                // Fire noise of length FireNoiseLevel, or 0 without a definition, is emitted only
                // for remote shooters.
                if (whoIdentity != LocalIdentity)
                {
                    actorNoise.Emit(actorNoise.Id, noiseLength);
                }

                // A buffer with angles is drawn as one spread aimed at its first actor. Otherwise
                // each projectile is drawn separately: type 1 fires at its target actor's position
                // if that actor is rendered, type 2 draws a trail, and other types draw nothing.
                if (buffer.HasAngles())
                {
                    var foundActor = FindActor(buffer.FirstActor());
                    if (null != foundActor)
                    {
                        weaponBehaviour.FireSpread(foundActor.transform.position, buffer);
                    }
                }
                else if (!buffer.IsEmpty())
                {
                    foreach (var projectile in buffer.Projectiles)
                    {
                        if (projectile.Type == 1)
                        {
                            var targetIdentity = projectile.ActorIdentity;
                            var otherActor = FindActor(targetIdentity);
                            if (null != otherActor)
                            {
                                var targetPosition = otherActor.transform.position;
                                weaponBehaviour.Fire(targetPosition, withNoise: false);
                            }
                        }
                        else if (projectile.Type == 2)
                        {
                            weaponBehaviour.FireTrail();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// States 2 and 3 end consumption. State 1 starts it, but only if the item is in the engine
        /// actor's inventory and has a definition; any other state is ignored.
        /// </summary>
        public void RenderConsume(Consume consume)
        {
            var actor = FindActor(consume.Identity);
            var engineActor = WorldProvider.Instance.CurrentWorld.FindActor(consume.Identity);
            if (null != actor && null != engineActor)
            {
                var actorUi = actor.GetComponent<ActorUiBehaviour>();
                var actorAnimator = actor.GetComponent<Animator>();

                if (2 == consume.State || 3 == consume.State)
                {
                    actorUi.RenderProgress(0f);
                    actorAnimator.SetTrigger(AnimationConsumeEndKey);
                    if (engineActor.Identity == LocalIdentity)
                    {
                        Consuming = false;
                    }
                }
                else if (1 == consume.State)
                {
                    var inventory = engineActor.Inventory ?? new List<Item>();
                    var item = inventory.FirstOrDefault(i => i.Id == consume.ItemId);
                    if (null != item)
                    {
                        var itemDef = SimpleStorage.Instance.Db.FindItemDef(consume.ItemId);
                        if (null != itemDef)
                        {
                            var consumeTime = itemDef.ConsumeTime;
                            actorUi.RenderProgress(consumeTime);
                            // Both triggers are reset before the start trigger is set, so a
                            // leftover queued trigger cannot end or replay the animation at once.
                            actorAnimator.ResetTrigger(AnimationConsumeEndKey);
                            actorAnimator.ResetTrigger(AnimationConsumeStartKey);
                            actorAnimator.SetTrigger(AnimationConsumeStartKey);
                            // The end trigger fires 4 seconds later, even if the consume was
                            // cancelled or the item's ConsumeTime differs.
                            Observable.Timer(TimeSpan.FromSeconds(AnimationConsumeDelay))
                                .Subscribe(x => { actorAnimator.SetTrigger(AnimationConsumeEndKey); });
                            if (engineActor.Identity == LocalIdentity)
                            {
                                Consuming = true;
                            }

                            var source = actor.GetComponent<AudioSource>();
                            SoundsManagerBehaviour.PlaySound(
                                Sound.HealthClip,
                                source,
                                WxScene.Hive
                            );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any non-zero stick input cancels a running assemble, consume, or trap or spray setup by
        /// sending state 2 packets. Movement is applied for every input, including zero input,
        /// which stops the actor.
        /// </summary>
        private void OnLocalActorTransformJoystick(
            JoystickInput input,
            Actor engineActor,
            ActorBehaviours behaviours)
        {
            if (!input.Horizontal.IsZeroFloat() || !input.Vertical.IsZeroFloat())
            {
                if (uiBehaviour.Assembling)
                {
                    wireBehaviour.SendAssemble(state: 2);
                }

                if (Consuming)
                {
                    wireBehaviour.SendConsume(2);
                }
                
                if (behaviours.ActorTrapBehaviour.Animating)
                {
                    behaviours.ActorTrapBehaviour.Interrupt();
                    wireBehaviour.SendSpray(2);
                    wireBehaviour.SendTrap(2);
                }
            }

            behaviours.ActorTransformBehaviour.SprintEnabled = input.Force;
            behaviours.ActorTransformBehaviour.Move(input.Horizontal, input.Vertical);
        }

        /// <summary>
        /// Holding the aim stick aims, fires, straightens the camera and cancels crouching. The
        /// camera elevation, the throw aiming and the sights shift all come from the engine actor's
        /// active weapon definition.
        /// </summary>
        private void OnLocalActorRotateJoystick(
            JoystickInput input,
            ActorBehaviours behaviours
        )
        {
            Actor engineActor = null;
            var world = WorldProvider.Instance.CurrentWorld;
            if (null != world)
            {
                engineActor = world.FindActor(LocalIdentity);
            }

            // The handler does nothing until the local actor exists in the engine world.
            if (null == engineActor)
            {
                return;
            }

            behaviours.ActorTransformBehaviour.Rotate(input.Horizontal, input.Vertical);

            if (behaviours.ActorTransformBehaviour.CrouchEnabled && input.Down)
            {
                behaviours.ActorTransformBehaviour.CrouchEnabled = false;
            }

            behaviours.ActorTransformBehaviour.AimEnabled = input.Down;
            behaviours.ActorWeaponBehaviour.SetInputDown(input.Down);
            simpleCameraBehaviour.Normalize = input.Down;

            var db = SimpleStorage.Instance.Db;
            var itemDef = db.FindItemDef(engineActor.ActiveWeapon);
            if (null == itemDef)
            {
                // With no weapon definition, the elevation is reset and the camera shift falls
                // back to 1.
                simpleCameraBehaviour.SetElevationFieldOfView(false, 0);
                simpleCameraBehaviour.Shift = 1;
            }
            else
            {
                if (input.Down)
                {
                    simpleCameraBehaviour.SetElevationFieldOfView(true, itemDef.CameraElevation);
                }
                else
                {
                    simpleCameraBehaviour.SetElevationFieldOfView(false, 0);
                }

                if (behaviours.ActorThrowBehaviour.Initialized)
                {
                    // While the stick is held the throw target is adjusted; releasing it throws,
                    // or cancels if IsCancelThrow is set. The cancel control is shown only while
                    // holding.
                    if (input.Down)
                    {
                        behaviours.ActorThrowBehaviour.Adjust(input.Distance, input.IsCancelThrow);
                    }
                    else
                    {
                        behaviours.ActorThrowBehaviour.Throw(input.IsCancelThrow);
                    }

                    uiBehaviour.RotateJoystick.ThrowCancelObject.SetActive(input.Down);
                }
                else
                {
                    behaviours.ActorThrowBehaviour.CancelThrow();
                    uiBehaviour.RotateJoystick.ThrowCancelObject.SetActive(false);
                }


                simpleCameraBehaviour.Shift = itemDef?.WeaponSightsShift ?? 1;
            }
        }

        /// <summary>
        /// A crouch change is ignored while the movement joystick is held and the actor is
        /// standing. Standing up from a crouch is always allowed.
        /// </summary>
        private void OnLocalActorCrouch(
            bool isCrouch,
            ActorBehaviours behaviours
        )
        {
            if (!uiBehaviour.TransformJoystick.Down || behaviours.ActorTransformBehaviour.CrouchEnabled)
            {
                behaviours.ActorTransformBehaviour.CrouchEnabled = isCrouch;
            }
        }   
        
        /// <summary>
        /// Each shot changes the field of view, except for the "sniper-rifle" subkind, and applies
        /// the definition's recoil. Recoil uses the weapon behaviour's CurrentItem rather than the
        /// engine actor's active weapon.
        /// </summary>
        private void OnLocalActorFireCameraEffect(
            ActorBehaviours behaviours
        )
        {
            var db = SimpleStorage.Instance.Db;

            Actor engineActor = null;
            var world = WorldProvider.Instance.CurrentWorld;
            if (null != world)
            {
                engineActor = world.FindActor(LocalIdentity);
            }

            if (null == engineActor)
            {
                return;
            }

            if (null == db)
            {
                return;
            }

            if (null != engineActor.ActiveWeapon)
            {
                var itemDef = db.FindItemDef(engineActor.ActiveWeapon);
                if (null != itemDef)
                {
                    if (itemDef.Subkind != "sniper-rifle")
                    {
                        simpleCameraBehaviour.SetFieldOfView();
                    }
                }
            }

            if (null != behaviours.ActorWeaponBehaviour.CurrentItem)
            {
                var itemDef = db.FindItemDef(behaviours.ActorWeaponBehaviour.CurrentItem);
                if (null != itemDef)
                {
                    var recoil = itemDef.WeaponRecoil;
                    var playerTransform = behaviours.ActorWeaponBehaviour.transform;
                    simpleCameraBehaviour.SetRecoil(recoil, playerTransform);
                }
            }
        }
        
        
        /// <summary>
        /// Shared by the local actor and remote actors. The step sound plays on the AudioSource
        /// next to the transform behaviour.
        /// </summary>
        private void OnLocaActorStep(
            bool isLeft,
            ActorTransformBehaviour transformBehaviour,
            ActorVisibilityBehaviour visibilityBehaviour
        )
        {
            if (null != transformBehaviour)
            {
                var source = transformBehaviour.GetComponent<AudioSource>();
                PlayStep(isLeft,source,visibilityBehaviour, transformBehaviour);
            }
        }
        
        private void OnActorNoiseReceived(NoiseInputBehaviour.NoiseInputArgs args)
        {
            uiBehaviour.RenderNoise(args.Target, args.Strenght, args.OutputId);
        }

        private void OnProjectilesBuffer(ProjectilesBuffer buffer)
        {
            wireBehaviour.SendProjectileBuffer(buffer);
        }

        /// <summary>
        /// An automatic pickup is tried first. The nearby items panel opens only when none is sent.
        /// </summary>
        private void OnItemsOverlapEnter(Unit unit)
        {
            var renderActor = FindActor(LocalIdentity);
            if (!TryTakeItemsAutomatic(LocalIdentity))
            {
                if (null != renderActor)
                {
                    var inventoryBehaviour = renderActor.GetComponent<ActorInventoryBehaviour>();
                    uiBehaviour.SetNearbyEnabled(true, inventoryBehaviour.OverlapItems);
                }
            }
        }

        private void OnItemsOverlapLeft(Unit unit)
        {
            uiBehaviour.SetNearbyEnabled(false);
        }

        private void OnMeleeOverlapEnter(Unit unit)
        {
            uiBehaviour.SetMeleeButtonEnabled(true);
        }

        private void OnMeleeOverlapLeft(Unit unit)
        {
            uiBehaviour.SetMeleeButtonEnabled(false);
        }

        private void OnThrow(ActorThrowBehaviour.ThrowResult result)
        {
            wireBehaviour.SendThrow(result.ItemId, result.Position, result.Delay);
        }


        /// <summary>
        /// Left steps use the first set and right steps the second. A bush replaces both sets, and
        /// being under a roof replaces them again, so a roof wins when both apply.
        /// </summary>
        private void PlayStep(
            bool isLeft,
            AudioSource source,
            ActorVisibilityBehaviour actorVisibilityBehaviour,
            ActorTransformBehaviour actorTransformBehaviour)
        {
            Sound[] stepOneSounds = {Sound.StepOneClip1, Sound.StepOneClip2};
            Sound[] stepTwoSounds = {Sound.StepTwoClip1, Sound.StepTwoClip2};

            if (actorVisibilityBehaviour.IsBush)
            {
                stepOneSounds = new[] {Sound.StepOneBushClip};
                stepTwoSounds = new[] {Sound.StepTwoBushClip};
            }

            if (actorTransformBehaviour.UnderRoof)
            {
                stepOneSounds = new[] {Sound.StepOneHouseClip};
                stepTwoSounds = new[] {Sound.StepTwoHouseClip};
            }

            // The audible range of a step equals the transform's current Noise value.
            source.maxDistance = actorTransformBehaviour.Noise;

            SoundsManagerBehaviour.PlayOneRandomSound(
                source,
                WxScene.Hive,
                isMusic: false,
                sounds: isLeft
                    ? stepOneSounds
                    : stepTwoSounds
            );
        }
    }
}

/*
 * Drives the match-scene interface: health and armor bars, match timer and counts, kill and zone
 * notices, inventory and nearby-box lists, assembling progress, noise and ally indicators, the
 * spawn-selection layout and the results screen. Awake gathers sibling components, Start wires the
 * buttons, and Initialize, called by other code, subscribes to inventory and box listeners, the
 * local actor's status events and a one-second loop for the round-trip readout. RenderFrame is fed
 * a FrameWrapper and reads the local actor from both the world model (WorldProvider) and the
 * rendered scene (HiveRenderBehaviour). Player actions become packets sent through
 * HiveWireBehaviour, and packet results return through the public Render methods. Shared state
 * includes the pending inventory selection, the set of sources with a live noise indicator, and a
 * static match timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using _ = ObvaRix.Mars.Util._;
using Stage = ObvaRix.Mars.Engine.Models.Packets.Triggers.Stage;

namespace ObvaRix.Mars.Scenes.Hive
{
    /// <summary>
    /// Sibling components are fetched from the same GameObject with GetComponent, so a missing one
    /// leaves its field null and the first use fails; DamageIndicatorBehaviour is fetched each time
    /// it is needed rather than cached.
    /// </summary>
    public class HiveUiBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject playLayout;
        [SerializeField] private OverlayLayoutBehaviour overlayLayout;
        [SerializeField] private PositionLayoutBehaviour positionLayout;
        [SerializeField] private ResultsLayoutBehaviour resultsLayout;
        /// <summary>
        /// Exposed through TransformJoystick for other code; this class only reads or changes the
        /// rotate joystick.
        /// </summary>
        [SerializeField] private JoystickViewBehaviour transformJoystick;
        /// <summary>
        /// Locked for 700 ms by OnCooldownMeleeButton, and its press is cancelled when an overlay
        /// doll slot is tapped.
        /// </summary>
        [SerializeField] private JoystickViewBehaviour rotateJoystick;
        [SerializeField] private GameObject defaultNoisePrefab;
        [SerializeField] private Transform defaultNoiseTransform;
        [SerializeField] private BoxInventoryBehaviour boxInventoryBehaviour;
        [SerializeField] private NotifyLayoutBehaviour notifyLayoutBehaviour;
        [SerializeField] private Button inventoryButton;
        [SerializeField] private Text playersCountText;
        [SerializeField] private Text killsCountText;
        [SerializeField] private Text timerText;
        [SerializeField] private Text healthText;
        [SerializeField] private DynamicSlider healthSlider;
        [SerializeField] private Text armorText;
        [SerializeField] private DynamicSlider armorSlider;
        [SerializeField] private Button meleeButton;
        /// <summary>
        /// Layers that count as blocking when OnPositionSelect tests a chosen spawn point.
        /// </summary>
        [SerializeField] private LayerMask obstacleMask;
        [SerializeField] private GameObject debugLayout;
        [SerializeField] private Text rttText;
        /// <summary>
        /// Shown by the one-second UI loop while wireBehaviour.Rtt is above WarningRtt, hidden
        /// otherwise.
        /// </summary>
        [SerializeField] private GameObject rttWarningObject;
        [SerializeField] private GameObject connectLayout;
        [SerializeField] private Text connectText;
        [SerializeField] private Button sprayButton;
        /// <summary>
        /// A single indicator reused every frame for the ally; RenderAllyFrame and
        /// RenderAllyIndicator decide whether it is visible.
        /// </summary>
        [SerializeField] private NoiseIndicatorBehaviour allyActorIndicator;

        private AssembleViewBehaviour assembleViewBehaviour;
        /// <summary>
        /// Pool of noise indicators created in Start from defaultNoisePrefab with
        /// NoiseIndicatorCount objects.
        /// </summary>
        private ObjectBuffer noiseIndicatorBuffer;
        private HiveWireBehaviour wireBehaviour;
        private HiveRenderBehaviour renderBehaviour;
        private InventoryBehaviour inventoryBehaviour;
        private MapBehaviour mapBehaviour;
        private StatusEffectsUiBehaviour statusEffectsUiBehaviour;

        /// <summary>
        /// Latch so the heartbeat sound plays once per drop below CriticalHealthCount; it is
        /// cleared only when health rises above that value, so health of exactly 250 leaves it
        /// unchanged.
        /// </summary>
        private bool isPlayHeartbeat;
        /// <summary>
        /// Latch so "safe zone" is announced once; ShowUnsafeNotify clears it so the next entry
        /// announces again.
        /// </summary>
        private bool isSafeNotify;

        /// <summary>
        /// Item chosen in the inventory list, kept until a doll slot is tapped; a second tap on the
        /// same item clears it.
        /// </summary>
        private string lastInventorySelectedItemId;
        /// <summary>
        /// Set by InitializeAlly; while null the ally indicator stays hidden and no ally layout is
        /// drawn.
        /// </summary>
        private HiveActor allyActor;

        /// <summary>
        /// Latest Timeline.Slice in milliseconds, static so the Timer property can be read without
        /// an instance.
        /// </summary>
        private static long timer;

        /// <summary>
        /// Output ids that currently have a live indicator, so each source shows at most one
        /// indicator per NoiseIndicatorLiveTime.
        /// </summary>
        private readonly List<string> noiseSources = new List<string>();
        /// <summary>
        /// Only the UI loop interval is added here; the button, listener and timer subscriptions
        /// made elsewhere are not.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        private const int NoiseIndicatorCount = 3;

        /// <summary>
        /// Seconds a noise indicator lives; used both to return it to the pool and to release its
        /// source id.
        /// </summary>
        private const float NoiseIndicatorLiveTime = 2F;

        /// <summary>
        /// Compared with wireBehaviour.Rtt in whatever unit that property reports.
        /// </summary>
        private const int WarningRtt = 350;
        /// <summary>
        /// Health threshold for the heartbeat latch in RenderFrame.
        /// </summary>
        private const int CriticalHealthCount = 250;

        private static readonly TimeSpan UiLoopDelay = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Pause between hiding the play layout and showing the results layout.
        /// </summary>
        private static readonly TimeSpan ResultsDelay = TimeSpan.FromSeconds(1.5);

        /// <summary>
        /// Bound for x and z of a chosen spawn point; OnPositionSelect clamps both into [-380,
        /// 380].
        /// </summary>
        private const int MapCriticalPosition = 380;

        /// <summary>
        /// Ally indicator shows only for distances strictly between MinAllyDistance and
        /// MaxAllyDistance.
        /// </summary>
        private const float MinAllyDistance = 10f;
        private const float MaxAllyDistance = 600f;

        [UsedImplicitly]
        private void Awake()
        {
            // Awake runs before Start, so these fields are set before Start and Initialize
            // subscribe through them.
            wireBehaviour = GetComponent<HiveWireBehaviour>();
            renderBehaviour = GetComponent<HiveRenderBehaviour>();
            inventoryBehaviour = GetComponent<InventoryBehaviour>();
            assembleViewBehaviour = GetComponent<AssembleViewBehaviour>();
            mapBehaviour = GetComponent<MapBehaviour>();
            statusEffectsUiBehaviour = GetComponent<StatusEffectsUiBehaviour>();
        }

        [UsedImplicitly]
        private void Start()
        {
            var storage = SimpleStorage.Instance;
            var provider = WorldProvider.Instance;

            // The pool must exist before RenderNoise is called, since RenderNoise takes objects
            // from it.
            noiseIndicatorBuffer = new ObjectBuffer(defaultNoisePrefab, NoiseIndicatorCount);

            // Opens the inventory for the local actor taken from the world model, then renders it
            // fully.
            inventoryButton.onClick.AsObservable().Subscribe(_ =>
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick, false);
                inventoryBehaviour.Open(provider.FindActor(storage.LocalIdentity));
                UpdateInventoryUi();
            });

            // Cancelling the assemble view only sends Interrupt; the panel itself closes in
            // RenderAssemble when an Interrupt for the local identity comes back.
            assembleViewBehaviour.CancelListener.Subscribe(_ => { wireBehaviour.SendAssemble(Engine.Models.Packets.Items.Assemble.Interrupt); });

            positionLayout.SelectListener.Subscribe(OnPositionSelect);

            meleeButton.OnClickAsObservable().Subscribe(OnMeleeClick);
            sprayButton.OnClickAsObservable().Subscribe(OnSprayClick);

            // The debug layout activation is wrapped in WxDebug.Apply, so whether it runs depends
            // on that helper.
            WxDebug.Apply(() => GameObjects.Active(debugLayout));

            // Called with no text, which hides the connect layout at scene start.
            RenderConnectLayout();
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Clearing disposes the UI loop interval so it stops ticking after the object is gone.
            disposables.Clear();
        }

        /// <summary>
        /// Same clear as OnDestroy, exposed for RenderResultsLayout and other callers to stop the
        /// UI loop early.
        /// </summary>
        public void ClearDisposablesUnsafe()
        {
            disposables.Clear();
        }

        public void Initialize()
        {
            // Inventory contents are emptied before any listener is attached.
            inventoryBehaviour.Empty();

            // These subscriptions are not stored, so each call to Initialize attaches another
            // handler to every listener; one call per match is expected.
            inventoryBehaviour.OverlayDollListener.Subscribe(OnOverlayDollButtonClick);
            inventoryBehaviour.AssembleListener.Subscribe(OnAssembleAction);
            inventoryBehaviour.InventoryActionListener.Subscribe(OnInventoryAction);
            inventoryBehaviour.InventoryDropListener.Subscribe(OnInventoryDrop);
            inventoryBehaviour.DollActionListener.Subscribe(OnInventoryDollAction);
            inventoryBehaviour.DollUnequipListener.Subscribe(OnInventoryDollSelectedUnequip);
            inventoryBehaviour.DollDropListener.Subscribe(OnInventoryDollSelectedDrop);

            boxInventoryBehaviour.ActionListener.Subscribe(OnDropBoxItemClick);
            boxInventoryBehaviour.CloseListener.Subscribe(OnDropBoxInventoryClose);
            
            // The local rendered actor is looked up once here; if it is missing, the map player
            // marker and status icons are never wired.
            var actor = renderBehaviour.Actors.GetSafe(LocalIdentity);
            if (null != actor)
            {
                mapBehaviour.InitPlayer(actor.transform);

                var actorTransform = actor.GetComponent<ActorTransformBehaviour>();
                // Each listener's boolean turns its status icon on or off: sprint, crouch and
                // invisibility.
                actorTransform.SprintListener.Subscribe(x => statusEffectsUiBehaviour.SetActiveIcon(statusEffectsUiBehaviour.SprintIcon, x));

                var actorCrouch = actor.GetComponent<ActorCrouchBehaviour>();
                actorCrouch.CrouchListener.Subscribe(x => statusEffectsUiBehaviour.SetActiveIcon(statusEffectsUiBehaviour.CrouchIcon, x));

                var actorVisibility = actor.GetComponent<ActorVisibilityBehaviour>();
                actorVisibility.VisibilityListener.Subscribe(x => statusEffectsUiBehaviour.SetActiveIcon(statusEffectsUiBehaviour.InvisibleIcon, x));
            }

            // The match begins in spawn selection: overlay hidden, position layout shown until the
            // countdown ends in RenderFrame.
            GameObjects.NotActive(overlayLayout);
            GameObjects.Active(positionLayout);

            // Ticks every second on the main thread so OnUiLoopTick can touch Unity objects.
            Observable.Interval(UiLoopDelay)
                .ObserveOnMainThread()
                .Subscribe(OnUiLoopTick)
                .AddTo(disposables);

            AnalyticsWrapper.LogPosition();
            
            UpdateInventoryUi();
        }

        /// <summary>
        /// Called per frame; updates vitals, inventory, timer, the spawn countdown and the ally
        /// display for the local player.
        /// </summary>
        public void RenderFrame(FrameWrapper frameWrapper)
        {
            var provider = WorldProvider.Instance;

            // Two lookups: the world-model actor supplies health, armor and inventory, the
            // rendered actor is the scene object; without the rendered one the whole frame is
            // skipped.
            var actor = provider.FindActor(LocalIdentity);

            var renderActor = renderBehaviour.FindActor(LocalIdentity);
            if (null == renderActor)
                return;

            // The null check guards only the doll and inventory tests; IsActiveWeaponChanged is
            // called with the actor even when it is null, because && binds tighter than ||.
            if (null != actor && (provider.IsActorDollChanged(actor) || provider.IsActorInventoryChanged(actor, true)) ||
                provider.IsActiveWeaponChanged(actor))
            {
                // While the inventory is open the whole inventory is redrawn; while closed only
                // the doll part is.
                UpdateInventoryUi(!inventoryBehaviour.Opened);
            }

            if (null != actor)
            {
                var armor = actor.Armor;

                healthText.text = actor.Health.ToString();
                healthSlider.SetSliderValue(actor.Health);
                
                // With health 240 the heartbeat plays once and the latch is set; further frames
                // under 250 stay silent until health goes above 250.
                if (actor.Health < CriticalHealthCount && !isPlayHeartbeat)
                {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.Heartbeat);
                    isPlayHeartbeat = true;
                }
                else if (actor.Health > CriticalHealthCount && isPlayHeartbeat)
                {
                    isPlayHeartbeat = false;
                }

                // Armor of zero or less shows an empty label rather than "0".
                armorText.text = armor <= 0 ? "" : armor.ToString();
                armorSlider.SetSliderValue(armor);
                // The armor slider is pinned to the health slider's rect, offset by its text
                // width, and the health slider's parent is then sized from both values.
                armorSlider.SetSliderPivot(healthSlider.GetComponent<RectTransform>(),
                    healthSlider.TextTransform.sizeDelta.x);
                healthSlider.SetParentSize(actor.Health, armor);


                inventoryBehaviour.UpdateResources(actor);

                // The position layout is seeded once with the actor's current position.
                if (!positionLayout.Initialized)
                {
                    positionLayout.Initialize(actor.Orientation.Position);
                }
            }

            if (frameWrapper.Timeline != null)
            {
                if (null != playersCountText && null != killsCountText)
                {
                    playersCountText.text = frameWrapper.Timeline.ActorsAlive.ToString();
                    killsCountText.text = frameWrapper.Timeline.ActorsKilled.ToString();
                }

                // Slice is in milliseconds, e.g. 125000 shows as 02:05 through the mmss helper.
                timer = frameWrapper.Timeline.Slice;

                timerText.text = TimeSpan.FromMilliseconds(timer).mmss();

                if (positionLayout.gameObject.activeSelf)
                {
                    // Ready turns true in the last three seconds: StartsAfter 2500 gives ready
                    // true and the seconds text from a 2.5 s span.
                    var ready = frameWrapper.Timeline.StartsAfter <= 3 * 1000;
                    var timeSpan = TimeSpan.FromMilliseconds(frameWrapper.Timeline.StartsAfter);
                    positionLayout.RenderNoticeText(timeSpan.ss(), ready);

                    // Ready holds actor identities; each is matched with First, which throws if an
                    // identity is not in Db.Hive.Actors.
                    if (!frameWrapper.Ready.IsNullOrEmpty())
                    {
                        var actors = SimpleStorage.Instance.Db.Hive.Actors;
                        var readyActors = frameWrapper.Ready
                            .Select(i => actors.First(a => a.Identity == i))
                            .ToList();

                        positionLayout.RenderActors(readyActors, actors);
                    }
                    else
                    {
                        var actors = SimpleStorage.Instance.Db.Hive.Actors;
                        // With nobody ready the list is cleared and the total actor count is shown
                        // instead.
                        positionLayout.ClearActorList(actors.Count.ToString());
                    }

                    // This block only runs while the position layout is active, so hiding it here
                    // makes the match-entry steps run once.
                    if (frameWrapper.Timeline.StartsAfter <= 0)
                    {
                        GameObjects.NotActive(positionLayout);

                        // Fifteen seconds after the start, the stuck flag is switched off on the
                        // rendered actor captured in this frame.
                        Observable.Timer(TimeSpan.FromSeconds(15))
                            .Subscribe(_ =>
                            {
                                if (null != renderActor)
                                {
                                    renderActor.GetComponent<ActorTransformBehaviour>().IsStuckEnamble = false;
                                }
                            });

                        AnalyticsWrapper.LogEnterMatch();
                    }
                }
            }

            // The ally display is refreshed every frame, even when the frame carries no timeline.
            RenderAllyFrame(frameWrapper);
        }

        /// <summary>
        /// Shows a directional indicator toward a sound source near the local player, at most one
        /// per source id at a time.
        /// </summary>
        public void RenderNoise(Transform target, float strength, string outputId)
        {
            var localActor = renderBehaviour.FindLocalActor();
            // Distance is measured from the origin when there is no local actor, and the call then
            // returns at the next check anyway.
            var localActorPos = null != localActor ? localActor.transform.position : Vector3.zero;
            var actorDistance = Vector3.Distance(localActorPos, target.position);
            // Sources beyond their own strength or nearer than 12 units are ignored; e.g. strength
            // 50 shows a source at 30 but not at 60 or at 8.
            if (actorDistance > strength || actorDistance < 12)
            {
                return;
            }
            
            if (null == localActor)
                return;

            // A source id already in the list means an indicator for it is still alive, so the
            // call returns.
            var source = noiseSources.FirstOrDefault(s => s == outputId);
            if (null == source)
            {
                noiseSources.Add(outputId);
            }
            else
            {
                return;
            }

            var indicator = noiseIndicatorBuffer.Instantiate();
            
            indicator.transform.SetParent(defaultNoiseTransform);
            // Reparenting keeps world scale, so the local scale is reset to one for the
            // indicator's layout.
            indicator.transform.localScale = Vector3.one;

            var indicatorScript = indicator.GetComponent<NoiseIndicatorBehaviour>();
            // The false flag marks a noise indicator; the ally indicator is initialised with true.
            indicatorScript.Init(localActor.transform, target, false);

            // The pool takes the indicator back after NoiseIndicatorLiveTime; the timer below
            // frees the source id after the same span.
            noiseIndicatorBuffer.Destroy(this, indicator, NoiseIndicatorLiveTime);
           
            var span = TimeSpan.FromSeconds(NoiseIndicatorLiveTime);
            Observable.Timer(span)
                .ObserveOnMainThread()
                .Subscribe(_ => { noiseSources.Remove(outputId); });
        }

        /// <summary>
        /// Opens the nearby-box list with the items that are not automatic, and closes it in every
        /// other case.
        /// </summary>
        public void SetNearbyEnabled(bool isEnabled, List<ActorInventoryBehaviour.OverlapItem> items = null)
        {
            if (isEnabled && !items.IsNullOrEmpty())
            {
                var db = SimpleStorage.Instance.Db;
                
                // Automatic items are filtered out; if every item is automatic the box closes just
                // as when disabled.
                var unbox = items.Where(i => !i.Item.IsAutomatic(db)).ToList();
                
                if (!unbox.IsNullOrEmpty()) {
                    boxInventoryBehaviour.Render(unbox);
                    boxInventoryBehaviour.Open(false);
                    return;
                }
            }

            boxInventoryBehaviour.Close();
        }
        
        /// <summary>
        /// Renders the local actor's inventory, or only its doll when dollOnly is true; does
        /// nothing without a world-model actor.
        /// </summary>
        public void UpdateInventoryUi(bool dollOnly = false)
        {
            var actor = WorldProvider.Instance.FindActor(LocalIdentity);

            if (null != actor)
            {
                inventoryBehaviour.Render(actor, dollOnly);
            }
        }

        /// <summary>
        /// Reacts only to assembles of the local identity; other actors' assembles are ignored.
        /// </summary>
        public void RenderAssemble(Assemble assemble)
        {
            if (assemble.Identity == LocalIdentity)
            {
                // The inventory is redrawn for every state, since assembling consumes or produces
                // items.
                UpdateInventoryUi();
                if (Engine.Models.Packets.Items.Assemble.Complete == assemble.State)
                {
                    var db = SimpleStorage.Instance.Db;
                    var wxWorld = WorldProvider.Instance;

                    var actor = wxWorld.CurrentWorld.FindActor(assemble.Identity);
                    if (null != actor)
                    {
                        var actorFormulas = db.FetchActorFormulas(actor.Identity);
                        // First throws if the formula id is not among the actor's formulas.
                        var currentFormula = actorFormulas.First(f => f.Id == assemble.FormulaId);
                        var localActor = renderBehaviour.FindActor(LocalIdentity);
                        if (null != localActor)
                        {
                            var queue = localActor.GetComponent<ActorTakeQueueBehaviour>();
                            // The finished item is announced through the take queue with its root
                            // item def id and "?" as text.
                            queue.Enqueue(currentFormula.RootItemDefId, "?");
                            SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.FinishAssemble);
                        }
                    }

                    // The panel closes on Complete even when the actor is not found in the world.
                    assembleViewBehaviour.CloseAssemblePanel();
                }
                else if (Engine.Models.Packets.Items.Assemble.Interrupt == assemble.State)
                {
                    assembleViewBehaviour.CloseAssemblePanel();
                }
                else if (Engine.Models.Packets.Items.Assemble.Start == assemble.State)
                {
                    var db = SimpleStorage.Instance.Db;
                    var wxWorld = WorldProvider.Instance;

                    var actor = wxWorld.CurrentWorld.FindActor(assemble.Identity);
                    if (null != actor)
                    {
                        var actorFormulas = db.FetchActorFormulas(actor.Identity);
                        var currentFormula = actorFormulas.First(f => f.Id == assemble.FormulaId);

                        var item = ItemsStorageBehaviour.Instance.IconByDefId(currentFormula.RootItemDefId);

                        // The panel is driven by the formula's AssemblesAfter value and the root
                        // item's icon.
                        assembleViewBehaviour.Render(currentFormula.AssemblesAfter, item);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a hit or miss for one damage event: colored number over the target, hit sound, and
        /// a screen indicator when the local player is hit.
        /// </summary>
        public void RenderProjectile(Damage damage)
        {
            var db = SimpleStorage.Instance.Db;
            var wxWorld = WorldProvider.Instance;

            var emitter = wxWorld.CurrentWorld.FindActor(damage.Emitter);
            var target = wxWorld.CurrentWorld.FindActor(damage.Target);

            var emitterActor = renderBehaviour.FindActor(damage.Emitter);
            var targetActor = renderBehaviour.FindActor(damage.Target);

            // Without the emitter in the world model nothing is shown, even if the target is
            // rendered.
            if (null == emitter)
                return;

            var weapon = emitter.ActiveWeapon;
            var currentWeapon = db.FindItemDef(weapon);

            // Without a weapon definition the multiplier falls back to the dealt health, which
            // makes the damage equal its reference and colors it yellow unless critical.
            var multiplier = null != currentWeapon ? currentWeapon.DamageMultiplier : damage.Health;
            var color = DamageColor(damage.Health, (int) Mathf.Round(multiplier), damage.Critical);

            if (null != emitterActor)
            {
                // Both emitter and target get GetDelayForInvisible(true) when they take part in a
                // hit.
                emitterActor.GetComponent<ActorVisibilityBehaviour>().GetDelayForInvisible(true);
            }

            if (damage.Emitter == LocalIdentity)
            {
                // When the local player fired, the inventory text is refreshed from the emitter.
                inventoryBehaviour.UpdateText(emitter);
            }

            if (null != targetActor && damage.Health != 0)
            {
                var fx = targetActor.GetComponent<AudioSource>();
                // A hit of exactly 200 draws the number but plays no hit clip.
                if (200 != damage.Health)
                {
                    SoundsManagerBehaviour.PlaySound(Sound.HitClip, fx, WxScene.Hive);
                }

                if (null != target)
                {
                    var script = targetActor.GetComponent<ActorUiBehaviour>();
                    script.RenderDamage(damage.Health.ToString(), color, damage.Critical);
                    
                    targetActor.GetComponent<ActorVisibilityBehaviour>().GetDelayForInvisible(true);
                }

                if (damage.Target == LocalIdentity)
                {
                    GetComponent<DamageIndicatorBehaviour>().Render();
                }
            }
            else if (null != targetActor && damage.Health == 0)
            {
                var text = _.GetString("Miss").ToUpper();

                var script = targetActor.GetComponent<ActorUiBehaviour>();
                script.RenderDamage(text, Color.gray, isMiss: true);
            }
        }

        /// <summary>
        /// Ends the match view: counts and saves a finished game, stops the UI loop, hides play and
        /// inventory layouts and shows results after a delay.
        /// </summary>
        public void RenderResultsLayout(HiveResults results)
        {
            PlayerPreferencesManager.Instance.PlayerPreferences.CountFinishedGame++;
            PlayerPreferencesManager.Instance.Save();
            
            ClearDisposablesUnsafe();

            GameObjects.NotActive(playLayout, inventoryBehaviour.InventoryLayout);

            // Place 2 shows the killer's stats and place 1 the player's own; any other place
            // leaves the results stats untouched.
            if (results.Place == 2)
            {
                var killer = renderBehaviour.FindActor(results.Killer);

                if (null != killer)
                {
                    resultsLayout.ResetActorStats(killer);
                }
            }
            else if (results.Place == 1)
            {
                var actor = renderBehaviour.FindActor(results.Identity);

                if (null != actor)
                {
                    resultsLayout.ResetActorStats(actor);
                }
            }

            // The results layout appears ResultsDelay after the play layout is hidden.
            Observable.Timer(ResultsDelay)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    GameObjects.Active(resultsLayout.Layout);
                    resultsLayout.Render(results);
                });
        }

        public void SetMeleeButtonEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                GameObjects.Active(meleeButton);
            }
            else
            {
                GameObjects.NotActive(meleeButton);
            }
        }

        /// <summary>
        /// Disables the melee button and locks the rotate joystick for 700 ms, then restores both.
        /// </summary>
        public void OnCooldownMeleeButton()
        {
            meleeButton.interactable = false;
            rotateJoystick.SetLock(true);
            var span = TimeSpan.FromMilliseconds(700);
            Observable.Timer(span)
                .ObserveOnMainThread()
                .Subscribe(_ =>
                {
                    meleeButton.interactable = true;
                    rotateJoystick.SetLock(false);
                });
        }

        public void RenderStageNotify(Stage stage)
        {
            var db = SimpleStorage.Instance.Db;

            // First throws if the stage id is missing from Db.Hive.Stages.
            var actualStage = db.Hive.Stages.First(s => s.Id == stage.Id);

            if (Stage.Start == stage.State)
            {
                // The countdown is ShrinksAfter minus StartsAfter inserted as is, e.g. 90 and 30
                // give "in 60 seconds"; states other than Start and Shrink show nothing.
                var after = actualStage.ShrinksAfter - actualStage.StartsAfter;

                NotifyLayout.Enqueue(string.Format(_.GetString("Proceed into marked zone in {0} seconds"), after));
            }
            else if (Stage.Shrink == stage.State)
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.AlarmClip);

                NotifyLayout.Enqueue(_.GetString("Warning! Restricting play area!"));
            }
        }

        public void RenderKillNotify(Kill kill)
        {
            var db = SimpleStorage.Instance.Db;

            // Unknown identities give empty names, so a notice can begin with a space.
            var victim = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == kill.Target);
            var killer = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == kill.Killer);

            var victimLabel = null != victim ? victim.DisplayName : string.Empty;
            var killerLabel = null != killer ? killer.DisplayName : string.Empty;

            // Killer 0 and the two special killer values from KillTriggerArgs pick fixed messages;
            // anyone else gives "killer killed victim", e.g. "A killed B".
            if (0 == kill.Killer)
            {
                NotifyLayout.Enqueue(victimLabel + ' ' + _.GetString("has died"));
            }
            else if (KillTrigger.KillTriggerArgs.KillerSqueeze == kill.Killer)
            {
                NotifyLayout.Enqueue(victimLabel + ' ' + _.GetString("died outside of play zone"));
            }
            else if (KillTrigger.KillTriggerArgs.KillerDisconnect == kill.Killer)
            {
                NotifyLayout.Enqueue(victimLabel + ' ' + _.GetString("left the game"));
            }
            else
            {
                NotifyLayout.Enqueue(killerLabel + ' ' + _.GetString("killed") + ' ' + victimLabel);
            }
        }

        /// <summary>
        /// Null or empty text hides the connect layout; any other text shows it with that text.
        /// </summary>
        public void RenderConnectLayout([CanBeNull] string text = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                GameObjects.NotActive(connectLayout);
                return;
            }

            GameObjects.Active(connectLayout);
            connectText.text = text;
        }

        public void RenderSqueezeDamage(Squeeze squeeze)
        {
            // All three must hold: the list is present, it contains the local identity, and the
            // damage is non-zero.
            if (!squeeze.SqueezeIdentities.IsNullOrEmpty() &&
                squeeze.SqueezeIdentities.Contains(LocalIdentity) &&    
                squeeze.SqueezeDamage != 0)
            {
                var actor = renderBehaviour.Actors.GetSafe(LocalIdentity);
                if (null != actor)
                {
                    var script = actor.GetComponent<ActorUiBehaviour>();
                    // Zone damage shows as a white number over the local actor, plus the screen
                    // indicator and a geiger sound attempt.
                    script.RenderDamage(squeeze.SqueezeDamage.ToString(), Color.white);
                    
                    GetComponent<DamageIndicatorBehaviour>().Render();
                    
                    SoundsManagerBehaviour.TryPlayGeiger();
                }
            }
        }

        /// <summary>
        /// Queues pickup notices for an item: resource amounts first, then one line for armor, ammo
        /// or the item's level.
        /// </summary>
        public void RenderTakeNotice(string id, ItemDef dynamicDef)
        {
            var db = SimpleStorage.Instance.Db;

            // A definition from the database wins; dynamicDef is used only when the id is not
            // found.
            var itemDef = db.FindItemDef(id) ?? dynamicDef;

            var actor = renderBehaviour.FindActor(LocalIdentity);
            if (null == actor || null == itemDef)
            {
                return;
            }

            var script = actor.GetComponent<ActorTakeQueueBehaviour>();
            // Each non-zero resource adds its own notice, independent of the line chosen below.
            if (itemDef.Resource1 != 0)
            {
                script.Enqueue("res1", itemDef.Resource1.ToString());
            }

            if (itemDef.Resource2 != 0)
            {
                script.Enqueue("res2", itemDef.Resource2.ToString());
            }

            // Armor takes precedence: an item with armor shows the armor line even if its id is
            // "6000".
            if (itemDef.Armor != 0)
            {
                script.Enqueue("armor", _.GetString("Armor").ToUpper() + ' ' + itemDef.Armor);
            }
            else if (itemDef.Id == "6000")
            {
                script.Enqueue("ammo", _.GetString("Ammo").ToUpper());
            }
            else
            {
                // Other items are queued under their root id with their level as text.
                script.Enqueue(itemDef.RootId, itemDef.Level.ToString());
            }
        }

        public void InitializeAlly()
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            
            // The ally comes from the hive database by the local identity; with none, allyActor
            // stays null and the ally display is hidden.
            allyActor = db.Hive.FindAlly(storage.LocalIdentity);

            if (null != allyActor)
            {
                var actor = renderBehaviour.FindActor(allyActor.Identity);

                if (null != actor)
                {
                    // The friend map marker is set only if the ally is already rendered when this
                    // runs.
                    mapBehaviour.InitFriend(actor.transform);
                }
            }
        }

        public void ShowSafeNotify()
        {
            if (!isSafeNotify)
            {
                NotifyLayout.Enqueue(_.GetString("You are in a safe zone"));
                isSafeNotify = true;
            }
        }

        /// <summary>
        /// Unlike the safe notice this one repeats on every call, and it re-arms the safe notice.
        /// </summary>
        public void ShowUnsafeNotify()
        {
            NotifyLayout.Enqueue(_.GetString("You are outside of safe zone"), isError: true);
            isSafeNotify = false;
        }

        public void ShowInventoryNotify(string message)
        {
            if (null != inventoryBehaviour)
            {
                inventoryBehaviour.Notify(message);
            }
        }

        public void SetSprayDelay()
        {
            var sprayButtonBehaviour = sprayButton.GetComponent<SprayButtonBehaviour>();
            if (null != sprayButtonBehaviour)
            {
                sprayButtonBehaviour.SprayButtonCooldown();
            }
        }

        /// <summary>
        /// Draws the ally's health and armor from this frame's world when both the frame entry and
        /// the rendered ally exist, and shows or hides the ally indicator.
        /// </summary>
        private void RenderAllyFrame(FrameWrapper wrapper)
        {
            if (null != allyActor)
            {
                var match = wrapper.World.Actors.FirstOrDefault(actor => actor.Identity == allyActor.Identity);
                var actor = renderBehaviour.FindActor(allyActor.Identity);

                if (null != actor && null != match)
                {
                    var script = actor.GetComponent<ActorUiBehaviour>();
                    // Health comes from both the frame entry and the stored ally record, armor and
                    // max armor from the frame entry.
                    script.RenderAllyLayout(match.Health, allyActor.Health, match.Armor, match.MaxArmor, allyActor.DisplayName);
                }

                if (null != actor)
                {
                    RenderAllyIndicator();
                }
                else
                {
                    allyActorIndicator.gameObject.SetActive(false);
                }
            }
            else
            {
                allyActorIndicator.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Needs both rendered actors; if either is missing the indicator keeps its previous
        /// visibility.
        /// </summary>
        private void RenderAllyIndicator()
        {
            var localActor = renderBehaviour.FindActor(LocalIdentity);
            var actor = renderBehaviour.FindActor(allyActor.Identity);

            if (null != localActor && null != actor)
            {
                var actorDistance = Vector3.Distance(localActor.transform.position, actor.transform.position);

                // Distance 5 or 700 hides it, 100 shows it; both bounds are exclusive.
                var active = actorDistance > MinAllyDistance && actorDistance < MaxAllyDistance;
                if (active)
                {
                    allyActorIndicator.Init(localActor.transform, actor.transform, true);
                }
                
                allyActorIndicator.gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Sends the start request and closes the inventory; the assemble panel is drawn later by
        /// RenderAssemble on a Start state.
        /// </summary>
        private void OnAssembleAction(RootFormula rootFormula)
        {
            wireBehaviour.SendAssemble(Engine.Models.Packets.Items.Assemble.Start, rootFormula.Id);
            inventoryBehaviour.Close();
        }

        private void OnOverlayDollButtonClick(int uiDollType)
        {
            // A held rotate joystick is released first so the tap does not leave it pressed.
            if (rotateJoystick.Down)
            {
                rotateJoystick.CancelDown();
            }
            
            // The overlay slot's UI type is converted to a doll type to find the equipped item.
            var dollType = OverlayDollListItemBehaviour.UiDollTypeToDollType(uiDollType);
            var actor = WorldProvider.Instance.FindActor(LocalIdentity);

            if (null != actor)
            {
                // A null doll is treated as empty, and an empty slot makes the tap do nothing.
                var doll = actor.Doll ?? new List<DollItem>();
                var current = doll.FirstOrDefault(i => i.DollType == dollType);

                if (null != current?.Item)
                {
                    var itemId = current.Item.Id;
                    var position = actor.Orientation.Position;

                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick, false);

                    // The consumable slot consumes the item, the trap slot places a trap at the
                    // player's position, and other slots equip it.
                    if (uiDollType == OverlayDollListItemBehaviour.Consumable)
                    {
                        wireBehaviour.SendConsume(Engine.Models.Packets.Items.Consume.Start, itemId);
                    }
                    else if (uiDollType == OverlayDollListItemBehaviour.Trap)
                    {
                        wireBehaviour.SendTrap(Engine.Models.Packets.Items.Trap.Start, itemId, position);
                    }
                    else
                    {
                        wireBehaviour.SendEquip(dollType, itemId);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a tap on an inventory item by remembering it and opening the matching doll slot
        /// for its kind.
        /// </summary>
        private void OnInventoryAction(string itemId)
        {
            inventoryBehaviour.SelectDollLayout(false, 0);

            // Tapping the selected item again clears the selection and skips the redraw.
            if (lastInventorySelectedItemId == itemId)
            {
                lastInventorySelectedItemId = null;
            }
            else
            {
                lastInventorySelectedItemId = itemId;

                var db = SimpleStorage.Instance.Db;
                var actor = WorldProvider.Instance.FindActor(LocalIdentity);
                if (null != actor)
                {
                    var inventory = actor.Inventory ?? new List<Item>();
                    // First throws if the id is not in the inventory; a missing definition returns
                    // before the redraw.
                    var item = inventory.First(i => i.Id == itemId);

                    var itemDef = db.FindItemDef(item);
                    if (null == itemDef)
                    {
                        return;
                    }

                    // Kinds map to doll layouts: weapon 1, throwable 2, consumable 3, trap 4; any
                    // other kind cancels the selection.
                    if ("weapon" == itemDef.Kind)
                    {
                        inventoryBehaviour.SelectDollLayout(true, 1);
                    }
                    else if ("throwable" == itemDef.Kind)
                    {
                        inventoryBehaviour.SelectDollLayout(true, 2);
                    }
                    else if ("consumable" == itemDef.Kind)
                    {
                        inventoryBehaviour.SelectDollLayout(true, 3);
                    }
                    else if ("trap" == itemDef.Kind)
                    {
                        inventoryBehaviour.SelectDollLayout(true, 4);
                    }
                    else
                    {
                        lastInventorySelectedItemId = null;
                        inventoryBehaviour.SelectDollLayout(false, 0);
                    }
                }

                UpdateInventoryUi();
            }
        }

        /// <summary>
        /// A tap on a selected doll slot equips the remembered item there; in every case the doll
        /// selection is closed and the inventory redrawn.
        /// </summary>
        private void OnInventoryDollAction(InventoryDollBehaviour.InventoryDollEvent eventArgs)
        {
            if (null != lastInventorySelectedItemId && eventArgs.Selected)
            {
                var actor = WorldProvider.Instance.FindActor(LocalIdentity);
                if (null != actor)
                {
                    var inventory = actor.Inventory ?? new List<Item>();
                    // The item is searched again because it may have left the inventory since it
                    // was selected.
                    var item = inventory.FirstOrDefault(i => i.Id == lastInventorySelectedItemId);

                    if (null != item)
                    {
                        wireBehaviour.SendEquip(eventArgs.Doll, item.Id);
                    }
                }
            }

            inventoryBehaviour.SelectDollLayout(false, 0);
            UpdateInventoryUi();
        }

        private void OnInventoryDrop(string itemId)
        {
            // A single-item list is sent since the drop request takes a list of ids.
            wireBehaviour.SendDrop(new List<string> {itemId});

            SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.DropLootClip, false);

            UpdateInventoryUi();
        }

        private void OnDropBoxItemClick(BoxInventoryListItemBehaviour.BoxInventoryListArgs args)
        {
            // Items with this box id are taken through renderBehaviour locally; all others are
            // requested through the wire with their box id.
            if ("__wx_unboxed" == args.DropBoxId)
            {
                renderBehaviour.TakeItem(LocalIdentity, args.ItemId);
            }
            else
            {
                wireBehaviour.SendTake(args.ItemId, args.DropBoxId);
            }
        }

        /// <summary>
        /// Closing the nearby box also closes the main inventory.
        /// </summary>
        private void OnDropBoxInventoryClose(Unit unit)
        {
            inventoryBehaviour.Close();
        }

        private void OnInventoryDollSelectedUnequip(string itemId)
        {
            // Equipping to doll type 0 is how an item is unequipped here.
            wireBehaviour.SendEquip(0, itemId);
            UpdateInventoryUi();
        }

        private void OnInventoryDollSelectedDrop(string itemId)
        {
            // OnInventoryDrop already redraws the inventory, so it is redrawn twice.
            OnInventoryDrop(itemId);
            UpdateInventoryUi();
        }

        /// <summary>
        /// Later checks overwrite earlier ones; with damage 100: 100 or 96 is yellow, 90 white, 50
        /// gray, 110 red, and any critical hit is red.
        /// </summary>
        private static Color DamageColor(int currentDamage, int damage, bool isCritical)
        {
            var mainColor = new Color();
            if (currentDamage <= damage)
            {
                mainColor = Color.yellow;
            }

            if (currentDamage < damage * 0.95f)
            {
                mainColor = Color.white;
            }

            if (currentDamage < damage * 0.6f)
            {
                mainColor = Color.gray;
            }

            if (isCritical || currentDamage > damage)
            {
                mainColor = Color.red;
            }

            return mainColor;
        }

        /// <summary>
        /// Melee is only handed to the render side with the local identity; no packet is sent from
        /// here.
        /// </summary>
        private void OnMeleeClick(Unit unit)
        {
            renderBehaviour.RenderMelee(LocalIdentity);
        }

        /// <summary>
        /// Spray is requested at the local actor's current world-model position.
        /// </summary>
        private void OnSprayClick(Unit unit)
        {
            var wxWorld = WorldProvider.Instance;
            var actor = wxWorld.FindActor(LocalIdentity);
            if (null != actor)
            {
                wireBehaviour.SendSpray(Engine.Models.Packets.Items.Spray.Start, actor.Orientation.Position);
            }
        }

        public static long Timer => timer;

        public OverlayLayoutBehaviour OverlayLayout => overlayLayout;

        public PositionLayoutBehaviour PositionLayout => positionLayout;

        public JoystickViewBehaviour TransformJoystick => transformJoystick;

        public JoystickViewBehaviour RotateJoystick => rotateJoystick;

        public NotifyLayoutBehaviour NotifyLayout => notifyLayoutBehaviour;

        public bool Assembling => assembleViewBehaviour.Assembling;

        /// <summary>
        /// Read from storage on each use rather than cached.
        /// </summary>
        private byte LocalIdentity => SimpleStorage.Instance.LocalIdentity;

        private void OnUiLoopTick(long t)
        {
            if (null != rttText)
            {
                // Shows round trip and frame delay as "rtt (delay)"; the text is optional, but the
                // warning object is always toggled.
                rttText.text = $"{wireBehaviour.Rtt} ({wireBehaviour.FrameDelay})";
            }

            var isWarning = wireBehaviour.Rtt > WarningRtt;
            rttWarningObject.SetActive(isWarning);
        }

        /// <summary>
        /// Turns a chosen spawn point into a position packet after clamping it to the map and
        /// moving it off obstacles.
        /// </summary>
        private void OnPositionSelect(PositionLayoutBehaviour.ReadyResult result)
        {
            var playerPosition = result.Position.ToVector();
            var fixedPosition = playerPosition;

            // Clamps x and z into [-380, 380], e.g. (420, 0, -500) becomes (380, 0, -380).
            fixedPosition.x = fixedPosition.x > MapCriticalPosition ? MapCriticalPosition : fixedPosition.x;
            fixedPosition.z = fixedPosition.z > MapCriticalPosition ? MapCriticalPosition : fixedPosition.z;
            fixedPosition.x = fixedPosition.x < -MapCriticalPosition ? -MapCriticalPosition : fixedPosition.x;
            fixedPosition.z = fixedPosition.z < -MapCriticalPosition ? -MapCriticalPosition : fixedPosition.z;
            
            // A vertical segment from one unit above to two below tests for obstacles at the
            // point.
            var obstacle = Physics.Linecast(fixedPosition + Vector3.up, fixedPosition - Vector3.up * 2, obstacleMask);
            while (obstacle)
            {
                // The point moves one unit along +z until the segment hits nothing; this runs
                // after the clamp, so z can end above 380.
                fixedPosition += Vector3.forward;
                obstacle = Physics.Linecast(fixedPosition + Vector3.up, fixedPosition - Vector3.up * 2, obstacleMask);
            }
            
            var position = new Position(fixedPosition);
            wireBehaviour.SendPosition(position);
        }
    }
}

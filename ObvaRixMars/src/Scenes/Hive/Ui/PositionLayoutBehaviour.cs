/*
 * Runs the drop-zone selection screen shown before a match. The player taps or drags on the map to
 * place a landing pointer and toggles a Ready button. Each toggle publishes a ReadyResult, holding
 * the ready flag and the chosen world position, through SelectListener. Initialize must run first
 * to place the default pointer and start a one-second poll that moves the ally's marker.
 * RenderActors fills the list of ready players and records whether the ally has readied. A
 * two-step tutorial guides first-time players, and an idle timer shows the second hint again when
 * a player waits without acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Hive.Ui {
    public class PositionLayoutBehaviour : MonoBehaviour, IPointerClickHandler, IDragHandler {
        [NotNull] private const string DefaultColor = "#FFCC00FF";
        [NotNull] private const string CancelButtonColor = "#505163FF";
        [NotNull] private const string TutorialStep2AnimationTriggerKey = "IsHide";

        private const float MapSize = 800f;
        private const float MiniMapSize = 1024f;
        /// <summary>
        /// Same world-to-map scale as the map screen: a world offset of 100 becomes 128 map units.
        /// </summary>
        private const float MapDelta = 1.28f;
        private const float TimeToHelp = 10f;        
        private const float TimeToHideAnimation = 2f;
        private const float TimeToUnblockButton = 1.5f;        
        private const float TimeToClose1StepTutorial = 16f;

        [SerializeField] [CanBeNull] private RectTransform landingPointer;
        [SerializeField] [CanBeNull] private RectTransform landingAllyPointer;
        [SerializeField] [CanBeNull] private Text titleText;
        [SerializeField] [CanBeNull] private Text noticeText;
        [SerializeField] [CanBeNull] private Text playersCount;
        [SerializeField] [CanBeNull] private Transform playersListLayout;
        [SerializeField] [CanBeNull] private GameObject playersCellPrefab;
        [SerializeField] [CanBeNull] private GameObject mapTriggerObject;
        [SerializeField] [CanBeNull] private Button readyButton;
        [SerializeField] [CanBeNull] private Text readyButtonText;
        [SerializeField] [CanBeNull] private Text playersText;
        [SerializeField] [CanBeNull] private Text isReadyText;
        [SerializeField] [CanBeNull] private Canvas canvas;
        
        [Header("Tutorial")]
        [SerializeField] [CanBeNull] private GameObject tutorial1Object;        
        [SerializeField] [CanBeNull] private GameObject tutorial2Object;
        [SerializeField] [CanBeNull] private Text tutorial1Text;        
        [SerializeField] [CanBeNull] private Text tutorial2Text;
        
        private Position current = new Position(0f, 0f, 0f);
        private bool isReady;
        private bool isAllyReady;
        /// <summary>
        /// Set by RenderNoticeText when a warning is shown. The unblock timer reads it, so a
        /// warning keeps the Ready button disabled.
        /// </summary>
        private bool     isBlockReadyButton;
        private readonly ISubject<ReadyResult> selectSubject = new Subject<ReadyResult>();
        /// <summary>
        /// Seconds since the last map touch or initialization. Counted only while the player is not
        /// ready.
        /// </summary>
        private float          timeToHelp;

        private static readonly TimeSpan AllyPointerDelay = TimeSpan.FromSeconds(1);
        private IDisposable allyDisposable;

        [UsedImplicitly]
        void Start() {
            playersText.text = "Preparing".GetString().ToUpper() + "...";
            titleText.text = "Select drop zone".GetString().ToUpper();
            readyButtonText.text = "Ready".GetString().ToUpper();
            isReadyText.text = "Match starts in".GetString().ToUpper();
            tutorial1Text.text = "Choose your drop zone".GetString().ToUpper();
            tutorial2Text.text = "Tap when you are ready".GetString().ToUpper();
            readyButton.onClick.AsObservable().Subscribe(x => {                                
                // Pressing Ready while the second hint is visible animates the hint out, hides it
                // after 2 s and marks the tutorial as completed.
                if (tutorial2Object.activeSelf) {      
                    tutorial2Object.GetComponent<Animator>().SetTrigger(TutorialStep2AnimationTriggerKey);                    
                    PrefsStorage.Instance.SelectTutorialComplete = true;                                        
                    Observable.Timer(TimeSpan.FromSeconds(TimeToHideAnimation)).Subscribe(y =>  {
                        tutorial2Object.SetActive(false);
                    });                    
                }
                // The button is locked for 1.5 s after each press to limit rapid toggling. It is
                // then re-enabled unless a warning is active.
                readyButton.interactable = false;                                               
                Observable.Timer(TimeSpan.FromSeconds(TimeToUnblockButton)).Subscribe(_ => {
                    readyButton.interactable = !isBlockReadyButton;
                });
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);                                                             
                isReady = !isReady;
                readyButtonText.text = isReady ? "Cancel".GetString().ToUpper() : "Ready".GetString().ToUpper();
                readyButtonText.color = isReady ? Color.white : Color.black;                
                // Listeners receive the last confirmed position in world units, both when readying
                // and when cancelling.
                selectSubject.OnNext(new ReadyResult(isReady, current));
                readyButton.GetComponent<Image>().color = isReady ? CancelButtonColor.TryParseColor() : DefaultColor.TryParseColor();
                // While the player is ready, the map stops receiving raycasts, so the landing
                // pointer cannot move until they cancel.
                mapTriggerObject.GetComponent<Image>().raycastTarget = !isReady;
            });
        }
        
        [UsedImplicitly]
        void Update() {                       
            if (PrefsStorage.Instance.SelectTutorialComplete && !isReady) {
                timeToHelp += Time.deltaTime;                
                // After 10 s without a map touch, the second hint reappears.
                if (timeToHelp > TimeToHelp) {                                       
                    tutorial2Object.SetActive(true);                    
                }
                else if (tutorial2Object.activeSelf) {
                    tutorial2Object.GetComponent<Animator>().SetTrigger(TutorialStep2AnimationTriggerKey);
                    Observable.Timer(TimeSpan.FromSeconds(TimeToHideAnimation)).Subscribe(y =>  {
                        tutorial2Object.SetActive(false);
                    });                                        
                }                
            }
        }

        [UsedImplicitly]
        void OnDisable() {
            // Stops the ally-marker poll that Initialize started, so it does not keep running
            // while the screen is disabled.
            if (allyDisposable != null) {
                allyDisposable.Dispose();
                allyDisposable = null;
            }
        }

        public void Initialize(Position defaultTarget) {
            // First-time players get step 1: the Ready button and the landing pointer stay
            // disabled until they touch the map or 16 s pass, and then CloseTutorialStep enables
            // them.
            if (!PrefsStorage.Instance.SelectTutorialComplete) {
                tutorial1Object.SetActive(true);
                readyButton.interactable = false; 
                landingPointer.gameObject.SetActive(false);
                Observable.Timer(TimeSpan.FromSeconds(TimeToClose1StepTutorial)).Subscribe(_ => {
                    CloseTutorialStep();
                });
            }            
            else {
                readyButton.interactable = true;
                landingPointer.gameObject.SetActive(true);
            }                                                
            // Converts the world target to map units, so x=100, z=-50 becomes (128, -64).
            var x = defaultTarget.x * MapDelta;
            var y = defaultTarget.z * MapDelta;
            landingPointer.localPosition = new Vector2(x, y);
            // Stores world coordinates, as RenderPointer does, so a Ready press made before any
            // map touch sends the default target itself.
            current = new Position(defaultTarget.x, 0, defaultTarget.z);
            Initialized = true;
            timeToHelp = 0f;
            // ObserveOnMainThread makes each tick run on Unity's main thread, where
            // RenderAllyPointer can change UI objects.
            allyDisposable = Observable.Interval(AllyPointerDelay).ObserveOnMainThread().Subscribe(RenderAllyPointer);
        }

        public void RenderActors(List<HiveActor> readyActors, List<HiveActor> allActors) {
            playersText.text = "Ready players".GetString().ToUpper();
            var readyPlayersCount = readyActors.CountSafe();
            var allPlayersCount = allActors.CountSafe();
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            playersCount.text = readyPlayersCount + "/" + allPlayersCount;
            // The list is rebuilt from scratch on every call.
            playersListLayout.ClearUnsafe();
            var localActor = allActors.Find(x => x.Identity == storage.LocalIdentity);
            var allyActor = db.Hive.FindAlly(localActor.Identity);
            readyActors.ForEach(actor => {
                var obj = Object.Instantiate(playersCellPrefab);
                // worldPositionStays is true, so the scale is reset afterward to keep each cell at
                // the layout's scale.
                obj.transform.SetParent(playersListLayout, true);
                obj.transform.localScale = Vector3.one;
                var hiveActors = db.Hive.Actors;
                var behaviour = obj.GetComponent<PlayerListItemBehaviour>();
                var hiveActor = hiveActors.FirstOrDefault(a => a.Identity == actor.Identity);
                var local = actor.Identity == storage.LocalIdentity;
                var ally = allyActor != null && actor.Identity == allyActor.Identity;
                // The flag only turns on: once the ally appears among the ready actors, it stays
                // true for the rest of this object's life, and RenderAllyPointer uses it to show
                // the ally marker.
                isAllyReady = ally || isAllyReady;
                // A ready actor that is missing from the Hive's actor list keeps an empty cell.
                if (hiveActor != null) behaviour.Render(hiveActor, local, ally);
            });
        }
        /// <summary>
        /// Shows zero ready players against the given total and empties the list.
        /// </summary>
        public void ClearActorList(string allCount) {
            playersCount.text = "0/" + allCount;
            playersListLayout.ClearUnsafe();
        }

        public void RenderNoticeText(string text, bool isWarning = false) {
            noticeText.text = text;            
            // A non-warning notice clears the block but does not enable the button directly. The
            // next unblock timer after a press does that.
            isBlockReadyButton = isWarning;
            if (isWarning) {
                noticeText.GetComponent<Animator>().SetTrigger("IsWarning");
                readyButton.interactable = !isWarning;
            }                        
        }

        public bool Initialized { get; private set; }
        public IObservable<ReadyResult> SelectListener => selectSubject;

        public void OnDrag(PointerEventData eventData) {
            RenderPointer(eventData);
        }

        public void OnPointerClick(PointerEventData eventData) {
            RenderPointer(eventData);
        }

        private void RenderPointer(PointerEventData eventData) {
            if (eventData                       == null) return;
            if (eventData.pointerEnter          == null) return;
            // Only events whose hovered object has the same name as the map trigger move the
            // pointer, so taps on other UI elements are ignored.
            if (eventData.pointerEnter.name != mapTriggerObject.name) return;
            // The first touch on the map ends tutorial step 1.
            CloseTutorialStep();
            var point = Vector2.zero;
            // Converts the screen point into the canvas's local space. TransformPoint then turns
            // it back into a world position for the pointer.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                canvas.transform as RectTransform, 
                eventData.position, 
                canvas.worldCamera, 
                out point
            );            
            landingPointer.position = canvas.transform.TransformPoint(point);
            // Reverses the scaling from Initialize: a pointer at local (128, -64) is stored as
            // world (100, -50).
            var vec2X = landingPointer.localPosition.x / MapDelta;
            var vec2Y = landingPointer.localPosition.y / MapDelta;
            current = new Position(vec2X, 0, vec2Y);
            timeToHelp = 0f;
        }

        private void CloseTutorialStep() {
            // The guard makes the call do nothing once step 1 is closed, so the 16 s timer and a
            // map touch cannot both run the switch to step 2.
            if (!tutorial1Object.activeSelf) return;
            tutorial1Object.SetActive(false);
            tutorial2Object.SetActive(true);
            landingPointer.gameObject.SetActive(true);
            readyButton.interactable = true;
        }

        /// <summary>
        /// Runs every second from Initialize. It exits without changes when there is no ally, the
        /// match is not co-op, or the ally is not yet in the world.
        /// </summary>
        private void RenderAllyPointer(long t) {
            var storage = SimpleStorage.Instance;
            var hive = storage.Db.Hive;
            var actor = hive.FindAlly(storage.LocalIdentity);
            if (actor == null) return;
            if (!hive.IsCoop()) return;
            // The ally marker becomes visible only after RenderActors has seen the ally among the
            // ready players.
            landingAllyPointer.gameObject.SetActive(isAllyReady);
            var worldActor = WorldProvider.Instance.FindActor(actor.Identity);
            if (worldActor == null) return;
            var vect = worldActor.Orientation.Position.ToVector();
            var point = new Vector2(vect.x * MapDelta, vect.z * MapDelta);
            landingAllyPointer.localPosition = point;
        }

        /// <summary>
        /// Serialized with the JSON keys "ready" and "position".
        /// </summary>
        public class ReadyResult : Models.IJsonSerializable {
            public ReadyResult(bool ready, Position position) {
                Ready = ready;
                Position = position;
            }

            [JsonProperty("ready")]    public bool     Ready    { get; private set; }
            [JsonProperty("position")] public Position Position { get; private set; }
        }
    }
}

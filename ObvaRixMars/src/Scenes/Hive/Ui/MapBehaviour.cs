/*
 * Draws the battle map in two modes, a full-screen map and a scrolling minimap, with the player's
 * heading, a friend marker, the current zone circle and the next zone circle. Open and Close
 * switch modes, and each copies the zone rects into the mode that becomes visible. Adjust receives
 * each squeeze and stores the current and next circles in map units. FixedUpdate eases only the
 * visible zone rect toward the next circle and snaps it back through FrameSync when it drifts too
 * far. In minimap mode, Adjust also decides whether the player is inside the next circle and
 * points the safe line at it.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Ui {
    public class MapBehaviour : MonoBehaviour {
        private const float MapSize = 800.0f;
        private const float MiniMapSize = 1024.0f;
        /// <summary>
        /// Map units the player must be outside the next circle before the safe line is shown.
        /// </summary>
        private const int MinDistanceForRender = 50;

        [SerializeField] private RectTransform playerIndicator;
        [SerializeField] private RectTransform zoneTransform;
        [SerializeField] private RectTransform zoneInnerTransform;

        [Header("Mini Map Properties")]
        [SerializeField] private RectTransform miniPlayerIndicator;
        [SerializeField] private RectTransform miniZoneTransform;
        [SerializeField] private RectTransform miniZoneInnerTransform;
        [SerializeField] private RectTransform miniMapTransform;
        [SerializeField] private RectTransform safeLineTransform;

        [Header("Friend")]
        [SerializeField] private RectTransform friendIndicator;
        [SerializeField] private RectTransform miniFriendIndicator;

        private bool isOpen;

        /// <summary>
        /// World-to-map scale shared by every position and radius conversion in this class; world x
        /// maps to map x and world z to map y.
        /// </summary>
        private float mapDelta;

        private Vector3       currentPosition;
        private Vector2       currentScale;
        private float         startTime;
        private float         shrinkTime;
        private Vector3       startPosition;
        private Vector3       nextPosition;
        private Vector2       nextScale;
        private Vector2       startScale;
        
        private Transform ActorTransform { get; set; }
        private Transform FriendTransform { get; set; }

        private void Start() {
            zoneTransform.localPosition = Vector3.zero;
            zoneTransform.sizeDelta = Vector3.zero;

            zoneInnerTransform.localPosition = Vector3.zero;
            zoneInnerTransform.sizeDelta = Vector3.zero;

            miniZoneTransform.localPosition = Vector3.zero;
            miniZoneTransform.sizeDelta = Vector3.zero;

            miniZoneInnerTransform.localPosition = Vector3.zero;
            miniZoneInnerTransform.sizeDelta = Vector3.zero;
            // With this scale, a world point at x=100, z=50 lands at map (128, 64).
            mapDelta = 1.28f;            
            GameObjects.NotActive(friendIndicator.gameObject, miniFriendIndicator.gameObject);
        }

        private void FixedUpdate() {
            // Runs only while the rect of the visible mode differs from the current circle's size,
            // so the hidden rect is never animated.
            if (isOpen && zoneTransform.sizeDelta != currentScale || !isOpen && miniZoneTransform.sizeDelta != currentScale ) {
            var       now        = Time.time;
                var       diff       = now - startTime;
                // Fraction of the shrink that has elapsed. Vector3.Lerp and Vector2.Lerp clamp it
                // to 0..1, so the rect rests at the next circle once the time has passed.
                var       value      = diff / shrinkTime;
                if (isOpen) {
                    zoneTransform.localPosition = Vector3.Lerp(startPosition, nextPosition, value);
                    zoneTransform.sizeDelta = Vector2.Lerp(startScale, nextScale, value);
                    FrameSync(zoneTransform);
                } else {
                    miniZoneTransform.localPosition = Vector3.Lerp(startPosition, nextPosition, value);
                    miniZoneTransform.sizeDelta = Vector2.Lerp(startScale, nextScale, value);
                    FrameSync(miniZoneTransform);
            }
            }

            if (!ActorTransform) return;

            var rotate = ActorTransform.rotation.eulerAngles;
            if (isOpen) {
                // Euler Y is the actor's yaw in world space. It is negated on Z so the arrow turns
                // the same way on screen as the actor turns in the world.
                playerIndicator.rotation = Quaternion.Euler(0, 0, -rotate.y);
                playerIndicator.localPosition = new Vector2(ActorTransform.position.x * mapDelta, ActorTransform.position.z * mapDelta);
                if (FriendTransform) {
                    friendIndicator.localPosition = new Vector2(FriendTransform.position.x * mapDelta, FriendTransform.position.z * mapDelta);                    
                }
            
            } else {
                miniPlayerIndicator.rotation = Quaternion.Euler(0, 0, -rotate.y);
                // The minimap content moves opposite to the actor so the player stays in place on
                // screen. An actor at x=100, z=50 moves the map to (-128, -64).
                miniMapTransform.localPosition = new Vector2(-ActorTransform.position.x * mapDelta, -ActorTransform.position.z * mapDelta);
                if (FriendTransform) {
                    miniFriendIndicator.localPosition = new Vector2(FriendTransform.position.x * mapDelta, FriendTransform.position.z * mapDelta);
                }
            }
        }

        /// <summary>
        /// Compares the animated width with the current circle's diameter. If the ratio falls
        /// outside 0.85..1.15, the rect snaps to the current circle and the shrink restarts from
        /// there. For example, a width of 200 against a diameter of 256 gives about 0.78, so it
        /// snaps. This is the only place that sets startPosition and startScale.
        /// </summary>
        private void FrameSync(RectTransform t) {
            var accuracy = t.sizeDelta.x / currentScale.x;
            if (accuracy > 1.15f || accuracy < 0.85f) {
                t.localPosition = startPosition = currentPosition;
                t.sizeDelta = startScale = currentScale;
                startTime = Time.time;
                // HiveUiBehaviour.Timer is divided by 1000 because shrinkTime is compared with
                // Time.time differences.
                shrinkTime = HiveUiBehaviour.Timer / 1000L;
            }
        }

        private void RenderSafeLine(Vector3 origin, Vector3 target, float radius) {
            // A negative result means the origin lies inside the circle. With origin (0,0), target
            // (100,0) and radius 30, the result is 70: unsafe, the line is shown, and its angle is
            // 0.
            var distance = Vector3.Distance(origin, target) - radius;
            var isSafe = distance < 0;
            var needSafeLine = distance > MinDistanceForRender;
            var vector = target - origin;
            // Angle of the vector measured from the positive X axis, used below to rotate the line
            // toward the circle's centre.
            var z = Quaternion.FromToRotation(Vector3.right, vector).eulerAngles.z;
            if (isSafe)
            {
                GetComponent<HiveUiBehaviour>().ShowSafeNotify();

            }
            else
            {

                GetComponent<HiveUiBehaviour>().ShowUnsafeNotify();
            }
            safeLineTransform.gameObject.SetActive(needSafeLine);
            safeLineTransform.localRotation = Quaternion.Euler(0, 0, z);
        }

        /// <summary>
        /// Sets the length of the shrink and restarts its clock from now.
        /// </summary>
        public void Render(Stage stage) {
            shrinkTime = stage.EndsAfter - stage.ShrinksAfter;
            startTime = Time.time;
        }

        public void Adjust(Squeeze squeeze) {
            if (squeeze == null || squeeze.Center == null || squeeze.NextCenter == null) return;
            var current = new Vector3(squeeze.Center.x * mapDelta, squeeze.Center.z * mapDelta, 0);
            nextPosition = new Vector3(squeeze.NextCenter.x * mapDelta, squeeze.NextCenter.z * mapDelta, 0);
            // The zone rect's width is the diameter, so a radius of 100 becomes 100 * 2 * 1.28 =
            // 256 map units.
            var sc = squeeze.Radius * 2.0f * mapDelta;
            var ns = squeeze.NextRadius * 2.0f * mapDelta;
            nextScale = new Vector2(ns, ns);
            currentPosition = squeeze.Center != null
                ? current
                : Vector3.zero;
            currentScale = new Vector3(sc, sc);
            if (isOpen) {
                zoneInnerTransform.localPosition = squeeze.NextCenter != null
                    ? nextPosition
                    : Vector3.zero;
                zoneInnerTransform.sizeDelta = nextScale;
            } else {
                miniZoneInnerTransform.localPosition = squeeze.NextCenter != null
                    ? nextPosition
                    : Vector3.zero;
                miniZoneInnerTransform.sizeDelta = nextScale;
                // The safe-line check runs only in minimap mode and only after InitPlayer has
                // supplied an actor.
                if (null == ActorTransform) return;
                var origin = new Vector2(ActorTransform.position.x * mapDelta, ActorTransform.position.z * mapDelta);
                // Converts the next circle's diameter back to a radius for the distance test.
                RenderSafeLine(origin, nextPosition, ns / 2f);
            }
        }

        public void InitPlayer(Transform actor) {
            ActorTransform = actor;
        }

        /// <summary>
        /// Until this call, both friend markers stay hidden, as Start leaves them.
        /// </summary>
        public void InitFriend(Transform friendActor) {
            FriendTransform = friendActor;
            GameObjects.Active(friendIndicator.gameObject, miniFriendIndicator.gameObject);
        }

        [UsedImplicitly]
        public void Open(GameObject mapObject) {
            isOpen = true;
            mapObject.SetActive(true);            
            // Continues the full map from the minimap's current zone state, because FixedUpdate
            // has animated only the minimap while the full map was closed.
            zoneTransform.localPosition = miniZoneTransform.localPosition;
            zoneTransform.sizeDelta = miniZoneTransform.sizeDelta;
            zoneInnerTransform.localPosition = miniZoneInnerTransform.localPosition;
            zoneInnerTransform.sizeDelta = miniZoneInnerTransform.sizeDelta;
            SoundsManagerBehaviour.PlaySound(Navigation.WxScene.Hive, Sound.ButtonClick);
        }

        [UsedImplicitly]
        public void Close(GameObject mapObject) {
            isOpen = false;
            mapObject.SetActive(false);
            // Copies the state back the other way, so the minimap resumes where the full map
            // stopped.
            miniZoneTransform.localPosition            = zoneTransform.localPosition;
            miniZoneTransform.sizeDelta                = zoneTransform.sizeDelta;
            miniZoneInnerTransform.localPosition       = zoneInnerTransform.localPosition;
            miniZoneInnerTransform.sizeDelta           = zoneInnerTransform.sizeDelta;
            SoundsManagerBehaviour.PlaySound(Navigation.WxScene.Hive, Sound.ButtonClick);
        }
    }
}

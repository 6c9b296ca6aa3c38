/*
 * Turns pointer drags on an on-screen stick into movement input published every frame. A press
 * moves the background under the finger unless the fixed-joystick preference is set. Drags place
 * the foreground knob inside a clamped circle and flag a throw cancel while the pointer is over
 * the cancel object. Update derives a fast Force mode from holding the knob near the rim. It then
 * emits a JoystickInput unless SetLock has locked it.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views
{
    public class JoystickViewBehaviour : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        private const string HorizontalAxisName = "Horizontal";
        private const string VerticalAxisName = "Vertical";
        /// <summary>
        /// How much time the user needs to press the joystick to force the character to start the fast mode
        /// </summary>
        private const int ForceDelay = 600; // Milliseconds
        /// <summary>
        /// When the joystick magnitude (0..1) is bigger than this number, we will start counting the force timer
        /// </summary>
        private const float ForceThreshold = 0.9f;
        /// <summary>
        /// How far can the foreground be moved from the center of the background
        /// </summary>
        private const float MaxAnchorNumber = 1.0f;

        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image foregroudImage;
        [SerializeField] private GameObject throwCancelObject;
        /// <summary>
        /// Scale between the pointer position normalized by background size and the knob offset; it
        /// also sets the knob's travel radius, which is background width divided by this value.
        /// </summary>
        [SerializeField] private float foregroudImagePivotDelta = 2.00f;

        private readonly ISubject<JoystickInput> inputSubject = new Subject<JoystickInput>();

        private RectTransform backgroundTransform;
        private RectTransform foregroundTransform;
        /// <summary>
        /// Knob offset on the x and z axes, clamped to length 1 by SetForegroundPosition.
        /// </summary>
        private Vector3 inputVector;
        private CanvasGroup canvasGroup;
        private bool isFixed;
        private bool isLock;
        // Used to calculate fast mode time
        private long startForceAt;

        public void OnDrag(PointerEventData eventData)
        {
            if (Down)
            {
                SetForegroundPosition(eventData);
                // The cancel target is matched by GameObject name, so any object under the pointer
                // with the same name counts.
                if (null != throwCancelObject && null != eventData.pointerEnter && eventData.pointerEnter.name == throwCancelObject.name)
                {
                    IsCancelThrow = true;
                }
                else
                {
                    IsCancelThrow = false;
                }
             
            }
        }

        /// <summary>
        /// Unity event handler, tells the controller when user released the joystick
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            PointerUp();
            // Returns a floating background to its anchored origin after release.
            backgroundTransform.anchoredPosition = Vector2.zero;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Down = true;

            if (null != canvasGroup)
            {
                canvasGroup.alpha = 1f;
            }
      
            if (!isFixed)
            {
                // In floating mode the stick is recentred where the finger lands.
                backgroundTransform.position = eventData.position;
            }

            // Runs the drag logic once at once, so the knob position and the cancel flag are set
            // on the first frame of the press.
            OnDrag(eventData);
        }

        public void SetLock(bool result)
        {
            isLock = result;
        }

        [UsedImplicitly]
        private void Awake()
        {
            foregroundTransform = foregroudImage.GetComponent<RectTransform>();
            backgroundTransform = backgroundImage.GetComponent<RectTransform>();
            canvasGroup = GetComponent<CanvasGroup>();
            isFixed = PrefsStorage.Instance.FixedJoystick;
        }

        [UsedImplicitly]
        private void Update()
        {
            // Force turns on after Distance stays at or above 0.9 for 600 ms; any frame below 0.9
            // turns it off and restarts the timer.
            if (Distance >= ForceThreshold)
            {
                // Start force timer
                if (startForceAt == 0)
                {
                    startForceAt = RichTime.UnixTime();
                }

                // Check force threshold
                if (RichTime.UnixTime() - startForceAt >= ForceDelay)
                {
                    Force = true;
                }
            }
            else
            {
                Force = false;
                startForceAt = 0;
            }

            // While locked, state is still tracked but nothing is published.
            if (!isLock)
            {
                inputSubject.OnNext(new JoystickInput(Horizontal, Vertical, Distance, Down, Force, IsCancelThrow));
            }
        }

        private void SetForegroundPosition(PointerEventData eventData)
        {
            Vector2 buffer;
            // Example with a 200-wide background and a delta of 2: a local point x of 50 gives
            // 0.25, then 0.5, and the knob goes to 0.5 * 100 = 50; x of 150 gives 1.5, which is
            // clamped to 1, so the knob sits at 100.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundTransform, eventData.position, eventData.pressEventCamera, out buffer))
            {
                buffer.x = buffer.x / backgroundTransform.sizeDelta.x;
                buffer.y = buffer.y / backgroundTransform.sizeDelta.y;
                inputVector = new Vector3(buffer.x * foregroudImagePivotDelta, 0, buffer.y * foregroudImagePivotDelta);
                inputVector = inputVector.magnitude > MaxAnchorNumber ? inputVector.normalized : inputVector;
                var tx = inputVector.x * (backgroundTransform.sizeDelta.x / foregroudImagePivotDelta);
                var tz = inputVector.z * (backgroundTransform.sizeDelta.y / foregroudImagePivotDelta);
                foregroundTransform.anchoredPosition = new Vector3(tx, tz);
            }
        }

        private void PointerUp()
        {
            inputVector = Vector3.zero;
            foregroundTransform.anchoredPosition = Vector3.zero;
            if (null != canvasGroup)
            {
                canvasGroup.alpha = .5f;
            }
            Down = false;
        }

        public void CancelDown()
        {
            // The flag is set before release and stays true until a later drag recomputes it.
            IsCancelThrow = true;
            PointerUp();
        }

        /// <summary>
        /// When the knob is at rest on an axis, the value comes from the Unity input axis instead,
        /// so non-touch input still drives movement.
        /// </summary>
        public float Horizontal => !foregroundTransform.anchoredPosition.x.IsZeroFloat() ? foregroundTransform.anchoredPosition.x : Input.GetAxis(HorizontalAxisName);
        public float Vertical => !foregroundTransform.anchoredPosition.y.IsZeroFloat() ? foregroundTransform.anchoredPosition.y : Input.GetAxis(VerticalAxisName);
        public bool Down { get; private set; }
        public bool Force { get; private set; }
        public bool IsCancelThrow { get; private set; }
        public float Distance
        {
            get
            {
                // Knob distance over travel radius: with the example above, 50 / (200 / 2) = 0.5.
                var distance = Vector3.Distance(Vector3.zero, foregroundTransform.localPosition);
                return distance / (backgroundImage.rectTransform.sizeDelta.x / foregroudImagePivotDelta);
            }
        }
        public IObservable<JoystickInput> InputListener => inputSubject;
        public GameObject ThrowCancelObject => throwCancelObject;
        public bool IsLock => isLock;
    }
}

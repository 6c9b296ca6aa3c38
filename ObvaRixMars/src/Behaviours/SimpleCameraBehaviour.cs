/*
 * Makes the main camera follow a tracked object at a fixed height and depth offset, easing
 * position and field of view toward their targets every frame. Update does nothing until
 * Initialize supplies the object to follow. SetFieldOfView widens the view by 20% for four
 * seconds, SetElevationFieldOfView adds a given amount or restores the default, and SetRecoil
 * pushes the camera back along an actor's forward direction.
 */
namespace ObvaRix.Mars.Behaviours
{
    using System.Collections;

    using JetBrains.Annotations;

    using UnityEngine;

    using Util;

    public class SimpleCameraBehaviour : MonoBehaviour
    {
        private const float Smoothing = 5f;

        private const float FieldOfViewDelayTime = 4.0f;
        private const float FieldOfViewZoomPercent = 0.2f;

        private float currentFieldOfFiew;

        private IEnumerator fieldOfViewDelayCoroutine;

        [SerializeField] [Range(0, 360f)] private float xAngle = 50.0f;

        [SerializeField] private float yShift = 18.85f;
        [SerializeField] private float zShift = -16.19f;

        private float defaultFieldOfFiew = 30f;

        private Camera localCamera;
        private GameObject stickObject;
        public bool Normalize { get; set; }

        public float Shift { get; set; }

        public Camera LocalCamera
        {
            get
            {
                // The cast to UnityEngine.Object uses Unity's null check, which also treats a
                // destroyed camera as null; the tilt to xAngle is applied only when the camera is
                // fetched.
                if (null == (Object) localCamera)
                {
                    localCamera = Camera.main;
                    localCamera.transform.eulerAngles = new Vector3(xAngle, 0, 0);
                }

                return localCamera;
            }
        }

        private void Start()
        {
            currentFieldOfFiew = defaultFieldOfFiew;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (null != (Object) stickObject)
            {
                var x = stickObject.transform.position.x;
                var y = yShift;
                var z = stickObject.transform.position.z + zShift;

                // Both oldPos and newPos use yShift as height, so the camera's height is set to
                // yShift outright rather than eased.
                var oldPos = new Vector3(LocalCamera.transform.position.x, yShift, LocalCamera.transform.position.z);

                var zShiftVector = Vector3.zero;
                if (Normalize)
                {
                    // With Normalize on, the camera also shifts along the object's forward by
                    // Shift, or by 1 when Shift is zero, and by 20% more when the object faces
                    // negative z; Shift 5 facing negative z gives 6.
                    var zShift = !Shift.IsZeroFloat() ? Shift : 1;
                    var shift = stickObject.transform.forward.normalized.z < 0 ? zShift + zShift * FieldOfViewZoomPercent : zShift;
                    var shiftValue = shift.IsZeroFloat() ? 1 : shift;
                    zShiftVector = stickObject.transform.forward.normalized * shiftValue;
                }

                var newPos = new Vector3(x, y, z) + zShiftVector;

                // localCamera is already filled here because LocalCamera was read above; Smoothing
                // times deltaTime moves a share of the remaining gap each frame, e.g. 5 × 0.02 =
                // 10%.
                localCamera.transform.position = Vector3.Lerp(oldPos, newPos, Smoothing * Time.deltaTime);
                localCamera.fieldOfView = Mathf.Lerp(localCamera.fieldOfView, currentFieldOfFiew, Smoothing * Time.deltaTime);
            }
        }

        private IEnumerator FieldOfViewDelay()
        {
            // With the default of 30 the target becomes 30 + 30 × 0.2 = 36 for four seconds, then
            // returns to 30.
            currentFieldOfFiew = defaultFieldOfFiew + defaultFieldOfFiew * FieldOfViewZoomPercent;
            
            yield return new WaitForSeconds(FieldOfViewDelayTime);

            currentFieldOfFiew = defaultFieldOfFiew;

            fieldOfViewDelayCoroutine = null;
        }

        public void Initialize(GameObject trackObject)
        {
            stickObject = trackObject;
        }

        public void SetFieldOfView()
        {
            // Stopping the running delay restarts the four-second wait, so repeated calls keep the
            // wider view until four seconds after the last call.
            if (null != fieldOfViewDelayCoroutine)
            {
                StopCoroutine(fieldOfViewDelayCoroutine);
                fieldOfViewDelayCoroutine = null;
            }

            fieldOfViewDelayCoroutine = FieldOfViewDelay();
            StartCoroutine(fieldOfViewDelayCoroutine);
        }

        public void SetElevationFieldOfView(bool isActive = false, float elevation = 0.0f)
        {
            if (isActive)
            {
                // The elevation is added straight onto the default field of view, e.g. 30 + 5 =
                // 35.
                currentFieldOfFiew = defaultFieldOfFiew + elevation;
            }
            else
            {
                currentFieldOfFiew = defaultFieldOfFiew;
            }
        }

        public void SetRecoil(float value, Transform actor)
        {
            // Only the current position is pushed back; the next Update eases the camera toward
            // its follow position again.
            localCamera.transform.position -= actor.forward * value;
        }
    }
}

/*
 * Draws an on-screen marker that points from an actor toward a target. Init stores the two
 * transforms, and every physics step FollowTarget turns their world-space offset into a position
 * on a fixed-radius circle and a rotation. When the target has a smaller z than the actor, the
 * marker is flipped half a turn and its distance label moves to the other side. The distance label
 * is rewritten only for allies or for targets closer than the render limit.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Noise
{
    public class NoiseIndicatorBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Radius, in local units, of the circle on which the marker is placed around its parent's
        /// origin.
        /// </summary>
        private const float NoiseIndicatorDistance = 400f;
        /// <summary>
        /// Non-ally targets at or beyond this world distance keep the label text they last had.
        /// </summary>
        private const float MaxDistanceForRender = 200f;
        private const string HideAnimatorKey = "IsHide";

        [SerializeField] private Transform innerIcon;
        [SerializeField] private Text distanceText;

        private bool isAlly;
        private Transform currentActor;
        private Transform currentTarget;

        public void Init(Transform actor, Transform target, bool isAlly = false)
        {
            currentActor = actor;
            currentTarget = target;
            this.isAlly = isAlly;
        }

        [UsedImplicitly]
        private void FixedUpdate()
        {
            FollowTarget();
        }

        private void FollowTarget()
        {
            //project target position to 2d space
            if (null == currentActor || null == currentTarget)
            {
                return;
            }
            var actorPosition = currentActor.position;
            var targetPosition = currentTarget.position;
            var vector = targetPosition - actorPosition;

            var newPosition = Vector3.zero;
            // Vector3.Angle is unsigned (0..180), so this gives -90..90. For a target straight
            // along +z it is 90-90=0, which gives x=0 and y=400, the top of the circle. For a
            // target along +x it is 0-90=-90, which gives x=400 and y=0.
            var angle = Vector3.Angle(Vector3.right, vector) - 90;

            var angleAddition = 0;
            var xAddition = -NoiseIndicatorDistance;
            var yAddition = NoiseIndicatorDistance;

            var targetDistance = Vector3.Distance(currentActor.position, currentTarget.position);
            // A target with a lower z mirrors the vertical placement. For a target straight along
            // -z the angle is still 0, so y becomes -400, the bottom of the circle.
            if (targetPosition.z < actorPosition.z)
            {
                angleAddition = -180;
                yAddition = -NoiseIndicatorDistance;
            }

            newPosition.x = xAddition * Mathf.Sin(angle * Mathf.Deg2Rad);
            newPosition.y = yAddition * Mathf.Cos(angle * Mathf.Deg2Rad);
            newPosition.z = 0;
            // The label sits 52 units below the icon normally and 52 above it when flipped.
            distanceText.transform.localPosition = new Vector3(0, angleAddition == 0 ? -52 : 52, 0);
            distanceText.transform.localEulerAngles = new Vector3(0, angleAddition, 0);

            if (targetDistance < MaxDistanceForRender || isAlly)
            {
                distanceText.text = targetDistance.ToString("0.0") + "m";
            }
            // Cancels the parent's z rotation and the flip offset so the inner icon keeps a fixed
            // orientation.
            innerIcon.localEulerAngles = new Vector3(0, 0, -angle - angleAddition);
            transform.localEulerAngles = new Vector3(angleAddition, 0, angle);
            transform.localPosition = newPosition;
        }
    }
}

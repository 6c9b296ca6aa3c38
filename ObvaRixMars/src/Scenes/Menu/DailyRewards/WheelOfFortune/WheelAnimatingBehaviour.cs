/*
 * Rotates the wheel about its z axis one frame at a time, in three phases. First it accelerates
 * from startSpeed to rotatingSpeed. Once it is at top speed and a target is known, it travels a
 * computed remaining angle: the offset to the target, plus a random jitter, plus three full turns,
 * slowing down over the last stretch. When it halts, the observable returned by
 * StopAnimationgOnIndex emits and completes. After delayEndAnimation milliseconds, a slow
 * correction turn removes the jitter, so the wheel rests exactly on the target angle. Callers call
 * StartAnimating first and then StopAnimationgOnIndex when the result is known; until then, the
 * wheel keeps turning at full speed.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using ObvaRix.Mars.Util;
using Random = UnityEngine.Random;

namespace ObvaRix.Mars.Scenes.Menu.DailyRewards.WheelOfFortune
{
    public class WheelAnimatingBehaviour : MonoBehaviour
    {
        #region Serilizables
        [SerializeField] private float rotatingSpeed = 700f;
        [SerializeField] private float accelerateSpeed = 400f;
        [SerializeField] private float rotatingMinSpeed = 10f;
        [SerializeField] private float returnToValueSpeed = 18f;
        /// <summary>
        /// A negative value first turns the wheel the other way; with the defaults, it takes (700 +
        /// 150) / 400 ≈ 2.1 s to reach top speed.
        /// </summary>
        [SerializeField] private float startSpeed = -150f;
        /// <summary>
        /// Milliseconds between the stop and the start of the correction turn.
        /// </summary>
        [SerializeField] private int delayEndAnimation = 300;

        #endregion

        /// <summary>
        /// All angles are in degrees. Slot centres lie 45 apart, starting at 22.5; the jitter spans
        /// ±15; the last 540 degrees are the slowing-down stretch; and 1080 adds three full turns
        /// before the stop.
        /// </summary>
        private const float RandAngle = 30;
        private const float OffsetAngle = 22.5f;
        private const float OffsetItemAngle = 45f;
        private const float DoublePiAngle = 360;
        private const float PiAngle = 180;
        private const float SpaceAngle = 540;
        private const float AdditionAngle = 360 * 3;
        /// <summary>
        /// Degrees per second; the sign sets the direction passed to Transform.Rotate.
        /// </summary>
        private float currentSpeed;
        /// <summary>
        /// Remaining rotation in degrees. It is positive throughout the stopping phase and holds
        /// the signed correction during the finishing phase.
        /// </summary>
        private float angleToStop;
        private Subject<Unit> animating;
        private bool isAnimatingValue;
        private bool isStartingAnimate;
        private bool isStopping;
        private bool isFinishing;
        /// <summary>
        /// Target z angle in (-180, 180]; null keeps the wheel spinning at full speed.
        /// </summary>
        private float? targetAngle;
        private IDisposable endAnimation;

        /// <summary>
        /// Setting the value to false while a subject exists makes the subject emit and complete.
        /// RestetWheel does the same, so a pending caller is also notified on a reset.
        /// </summary>
        private bool IsAnimating
        {
            get => isAnimatingValue;
            set
            {
                isAnimatingValue = value;

                if (animating != null && !IsAnimating)
                {
                    animating.OnNext(Unit.Default);
                    animating.OnCompleted();
                }
            }
        }

        /// <summary>
        /// Identical to StartAnimating except that it leaves the wheel idle; the current rotation
        /// is kept and any scheduled correction is cancelled.
        /// </summary>
        public void RestetWheel()
        {
            endAnimation.DisposeSafe();
            currentSpeed = startSpeed;
            angleToStop = 0;
            targetAngle = null;
            isStopping = false;
            isStartingAnimate = true;
            isFinishing = false;
            IsAnimating = false;
        }
        
        public void StartAnimating()
        {
            endAnimation.DisposeSafe();
            currentSpeed = startSpeed;
            angleToStop = 0;
            targetAngle = null;
            isStopping = false;
            isStartingAnimate = true;
            isFinishing = false;
            IsAnimating = true;
        }

        /// <summary>
        /// Replaces any earlier subject. If the wheel has not reached top speed yet, stopping
        /// begins once it does; if it is already at top speed, stopping begins on the next frame.
        /// </summary>
        public IObservable<Unit> StopAnimationgOnIndex(int itemPosition)
        {
            animating.DisposeSafe();
            animating = new Subject<Unit>();

            targetAngle = GetAngleForIndex(itemPosition);
            
            return animating;
        }

        /// <summary>
        /// Example: index 0 gives 22.5 and index 3 gives 157.5. Index 4 gives 202.5, which exceeds
        /// 180 and becomes -157.5, matching the range that GetNeedAngle uses for the current angle.
        /// </summary>
        private float GetAngleForIndex(int index)
        {
            var finishAngle = OffsetAngle + index * OffsetItemAngle;
            if (finishAngle > PiAngle)
            {
                finishAngle -= DoublePiAngle;
            }
            
            WxLogger.Info($"finishAngle {finishAngle} index {index}");
            return finishAngle;
        }

        /// <summary>
        /// The correction phase runs even while IsAnimating is false. StartFinishingAnim is reached
        /// only in the frame where stopping turns IsAnimating off, because later frames return
        /// early.
        /// </summary>
        private void Update()
        {
            if (isFinishing)
            {
                FinishingAnim();
            }
            
            if (!IsAnimating)
            {
                return;
            }

            if (isStartingAnimate && currentSpeed < rotatingSpeed)
            {
                currentSpeed += accelerateSpeed * Time.deltaTime;
            }

            if (currentSpeed >= rotatingSpeed && !isStopping)
            {
                StartStoppingWheelIfNeeded();
            }

            if (IsAnimating)
            {
                if (isStopping)
                {
                    StoppingUpdate();
                }
                else
                {
                    gameObject.transform.Rotate(Vector3.forward, currentSpeed * Time.deltaTime);                    
                }
            }

            if (!IsAnimating)
            {
                StartFinishingAnim();
            }
        }

        /// <summary>
        /// Speed is clamped to exactly rotatingSpeed. Without a target, this method runs again each
        /// frame until one arrives. Example: at z 10, with target 157.5 and jitter +5, the
        /// remaining angle is 152.5 + 1080 = 1232.5.
        /// </summary>
        private void StartStoppingWheelIfNeeded()
        {
            isStartingAnimate = false;
            currentSpeed = rotatingSpeed;

            if (targetAngle != null)
            {
                isStopping = true;
                angleToStop = GetNeedAngle(true) + AdditionAngle;
            }
        }

        /// <summary>
        /// The wheel keeps full speed until less than 540 degrees remain, then slows in proportion,
        /// with rotatingMinSpeed as the floor. Example: with 270 left, 700 × 270 / 540 = 350
        /// degrees per second. The last step is set to the exact remainder, so the stop lands on
        /// the computed angle.
        /// </summary>
        private void StoppingUpdate()
        {
            if (angleToStop < SpaceAngle)
            {
                currentSpeed = Mathf.Max(rotatingMinSpeed, rotatingSpeed * angleToStop / SpaceAngle);
            }

            var deltaAngle = currentSpeed * Time.deltaTime;
            if (RichNumber.LessOrEquals(angleToStop - deltaAngle, 0, .99f))
            {
                deltaAngle = angleToStop;
                IsAnimating = false;
            }

            angleToStop -= deltaAngle;
            gameObject.transform.Rotate(Vector3.forward, deltaAngle);
        }

        /// <summary>
        /// Moves toward the signed correction, ramping up from 0 until it reaches
        /// returnToValueSpeed, and snaps onto the remainder once a step would reach or cross zero.
        /// Example: a jitter that left the wheel 5 degrees past the target gives angleToStop -5,
        /// which is turned back at up to 18 degrees per second.
        /// </summary>
        private void FinishingAnim()
        {
            if (currentSpeed < returnToValueSpeed)
            {
                currentSpeed += accelerateSpeed * Time.deltaTime;
            }

            var deltaAngle = currentSpeed * Time.deltaTime * (angleToStop > 0 ? 1 : -1);
            var restAngle = angleToStop - deltaAngle;
            if (angleToStop > 0 && RichNumber.LessOrEquals(restAngle, 0, .99f))
            {
                deltaAngle = angleToStop;
                isFinishing = false;
            }
            else if (angleToStop < 0 && RichNumber.GreaterOrEquals(restAngle, 0, .99f))
            {
                deltaAngle = angleToStop;
                isFinishing = false;
            }

            angleToStop -= deltaAngle;
            gameObject.transform.Rotate(Vector3.forward, deltaAngle);
        }

        /// <summary>
        /// The timer is kept in endAnimation, so StartAnimating or RestetWheel cancels it before it
        /// can start a correction on a new spin.
        /// </summary>
        private void StartFinishingAnim()
        {
            endAnimation = Observable.Timer(TimeSpan.FromMilliseconds(delayEndAnimation))
                .Subscribe(_ =>
                {
                    angleToStop = GetNeedAngle(false);
                    currentSpeed = 0;
                    isFinishing = true;
                }, ex => ex.Err());
        }

        /// <summary>
        /// Normalises the current z from [0, 360) to (-180, 180] and returns the difference to the
        /// target, optionally with jitter. Without a target, it returns the normalised current
        /// angle itself.
        /// </summary>
        private float GetNeedAngle(bool isRand)
        {
            var needAngle = transform.rotation.eulerAngles.z;
            if (needAngle > PiAngle)
            {
                needAngle -= DoublePiAngle;
            }

            if (targetAngle != null)
            {
                var diff = targetAngle.Value - needAngle;
                if (isRand)
                {
                    diff += Random.Range(-RandAngle / 2, RandAngle / 2);
                }

                needAngle = diff;
            }

            return needAngle;
        }
    }
}

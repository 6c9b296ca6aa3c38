/*
 * Plays an actor's trap animation through two animator triggers. AnimateSelf and AnimateRemote
 * both set Animating, fire the start trigger and schedule the end trigger after a fixed delay.
 * AnimateSelf also updates the UI progress display, while AnimateRemote emits a noise instead.
 * Interrupt and the false branches fire the end trigger at once. Component references are cached
 * in Start, so none of these methods may run before Start.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UniRx;
using ObvaRix.Mars.Behaviours.Noise;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorTrapBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Strength that AnimateRemote passes to Emit when the caller gives none.
        /// </summary>
        private const float DefaultOutputStrength = 24f;
        /// <summary>
        /// Seconds between the start trigger and the automatically scheduled end trigger.
        /// </summary>
        private const float AnimationTrapDelay = 4f;
        private const string StartAnimatorKey = "TrapStart";
        private const string EndAnimatorKey = "TrapEnd";

        /// <summary>
        /// The scheduled end trigger leaves this value unchanged. Only a false call or Interrupt
        /// clears it.
        /// </summary>
        public bool Animating { get; private set; }

        private Animator actorAnimator;
        private ActorUiBehaviour uiBehaviour;
        private NoiseOutputBehaviour noiseBehaviour;

        [UsedImplicitly]
        private void Start()
        {
            actorAnimator = GetComponent<Animator>();
            uiBehaviour = GetComponent<ActorUiBehaviour>();
            noiseBehaviour = GetComponent<NoiseOutputBehaviour>();
        }

        public void AnimateSelf(bool isAnimate, float progressTime = 0f)
        {
            Animating = isAnimate;
            
            if (isAnimate)
            {
                // Clearing both triggers first drops any that are still pending from an earlier
                // call, such as an unconsumed end trigger that would otherwise cut the new
                // animation short.
                actorAnimator.ResetTrigger(StartAnimatorKey);
                actorAnimator.ResetTrigger(EndAnimatorKey);
                actorAnimator.SetTrigger(StartAnimatorKey);
                
                // Each call starts its own timer, and neither a later call nor Interrupt cancels
                // it. A start made 3 s after an earlier one therefore receives the earlier timer's
                // end trigger 1 s later.
                Observable.Timer(TimeSpan.FromSeconds(AnimationTrapDelay)).Subscribe(_ =>
                {
                    actorAnimator.SetTrigger(EndAnimatorKey);
                });

                uiBehaviour.RenderProgress(progressTime, false);
            }
            else
            {
                actorAnimator.SetTrigger(EndAnimatorKey);
                uiBehaviour.RenderProgress(0f, false);
            }
        }

        public void AnimateRemote(bool isAnimate, float outputStrength = DefaultOutputStrength)
        {
            Animating = isAnimate;
            
            if (isAnimate)
            {
                actorAnimator.ResetTrigger(StartAnimatorKey);
                actorAnimator.ResetTrigger(EndAnimatorKey);
                actorAnimator.SetTrigger(StartAnimatorKey);
                
                Observable.Timer(TimeSpan.FromSeconds(AnimationTrapDelay)).Subscribe(_ =>
                {
                    actorAnimator.SetTrigger(EndAnimatorKey);
                });
                
                // Emits using the noise component's own Id, at strength 24 unless the caller
                // passes another value.
                noiseBehaviour.Emit(noiseBehaviour.Id, outputStrength);
            }
            else
            {
                actorAnimator.SetTrigger(EndAnimatorKey);
            }
        }

        /// <summary>
        /// Has the same effect as AnimateSelf(false).
        /// </summary>
        public void Interrupt()
        {
            actorAnimator.SetTrigger(EndAnimatorKey);
            uiBehaviour.RenderProgress(0f, false);
            Animating = false;
        }
    }
}

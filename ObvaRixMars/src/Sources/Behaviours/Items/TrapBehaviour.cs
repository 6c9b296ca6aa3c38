/*
 * Adds a visibility fade, a blink marker and a speeding-up ticking sound to the explosion circles.
 * StartEffects runs the sound coroutine and the circle growth for the same duration. CleanEffects
 * stops both, and Visible(false) calls it after starting the mesh fade-out and hiding the blob.
 * CleanEffects checks the sound handle, so circles started only through DrawCircles are not
 * cleared by it.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class TrapBehaviour : ExplosionBehaviour
    {
        [SerializeField]
        private Transform meshTransform;

        [SerializeField]
        private GameObject blinkObject;

        [SerializeField]
        private GameObject blobObject;

        [SerializeField]
        private AudioSource audioSource;
        
        /// <summary>
        /// Handle of the running tick coroutine. CleanEffects treats null as "no effects running"
        /// and returns.
        /// </summary>
        private IEnumerator soundRoutine;
        
        public bool IsVisible { get; private set; }
        
        public bool IsBlinkEnabled { get; private set; }

        [UsedImplicitly]
        private void Start()
        {
            // A trap counts as visible from its first frame until Visible(false) is called.
            IsVisible = true;
        }

        public void Visible(bool isVisible)
        {
            IsVisible = isVisible;
            // Either fade runs as a coroutine on this behaviour, so it continues after Visible
            // returns.
            IEnumerator visibilityRoutine = isVisible
                ? OpacityShaderAction.DoFadeIn(meshTransform)
                : OpacityShaderAction.DoFadeOut(meshTransform);
            
            blobObject.SetActive(isVisible);
            StartCoroutine(visibilityRoutine);

            if (isVisible)
            {
                return;
            }
            
            // Hiding also stops the ticking and clears the circles, because a hidden trap keeps no
            // running effects.
            CleanEffects();
        }

        public void Blink(bool isEnable)
        {
            IsBlinkEnabled = isEnable;
            if (isEnable)
            {
                // The blink state is stored before the object is toggled, so IsBlinkEnabled
                // matches the last request.
                GameObjects.Active(blinkObject);
                return;
            }
            
            GameObjects.NotActive(blinkObject);
        }

        public void StartEffects(float time, float radius)
        {
            // The sound and the circles get the same time, so the ticks and the circle growth end
            // together.
            soundRoutine = PlaySound(time);
            StartCoroutine(soundRoutine);
            
            DrawCircles(time, radius);
        }

        public void CleanEffects()
        {
            if (null == soundRoutine)
            {
                return;
            }
            
            StopCoroutine(soundRoutine);
            soundRoutine = null;
            
            CleanCircles();
        }

        private IEnumerator PlaySound(float time)
        {
            var timer = 0f;
            // The step is divided once more before the first tick, so the first gap is time/1.75².
            var step = time / 1.75f;

            var curentStep = 0f;

            while (timer < time)
            {
                timer += Time.deltaTime;

                // A tick plays only once the scheduled point has passed and the previous tick has
                // finished. Because curentStep starts at 0, the first tick comes on the first
                // frame.
                if (timer > curentStep && !audioSource.isPlaying)
                {
                    // Each gap is the previous gap divided by 1.75, so ticks come closer together.
                    // With time 3 the gaps are 0.98, 0.56 and 0.32, and the points converge near
                    // 2.29 (about 0.76 of time). After that point only isPlaying spaces the ticks,
                    // so they play back to back.
                    step /= 1.75f;
                    curentStep += step;

                    SoundsManagerBehaviour.PlaySound(Sound.BombTimer, audioSource, WxScene.Hive);
                }

                yield return null;
            }
        }
    }
}

/*
 * Measures frame rate and shows it. Every frame adds the instantaneous rate timeScale/deltaTime.
 * When updateDelay seconds have passed, the mean over that window becomes Fps, which also feeds a
 * running average over all windows. The static AwerageFps reads the last started instance.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Utils
{
    public class FpsBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Set in Start, so the last instance to start wins. AwerageFps returns 0 until then.
        /// </summary>
        private static FpsBehaviour insnance;

        [SerializeField] private float updateDelay = 0.5f;
        [SerializeField] private Text textOutput;

        private float accumulator;
        private int frames;
        private float timeLeft;
        private long countFpsCalculation;
        private float currentAwerageFps;
        public static float AwerageFps { get
            {
                return insnance != null ? insnance.currentAwerageFps : 0f;
            }
        }

        [UsedImplicitly]
        private void Start()
        {
            timeLeft = updateDelay;
            countFpsCalculation = 0;
            currentAwerageFps = 0f;
            insnance = this;
        }

        [UsedImplicitly]
        private void Update()
        {
            timeLeft -= Time.deltaTime;
            // A zero deltaTime adds 0 but still counts as a frame, which lowers that window's
            // mean.
            accumulator += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
            ++frames;

            if (timeLeft <= 0.0)
            {
                // At 60 fps over a 0.5 s window, about 30 frames each add 60, so Fps comes out at
                // 60.
                Fps = accumulator / frames;
                timeLeft = updateDelay;
                accumulator = 0.0f;
                frames = 0;
                CalculateAwerageFps(Fps);
            }
            if(textOutput != null)
            {
                textOutput.text = Fps.ToString();
            }
        }

        public float Fps { get; private set; }

        private void CalculateAwerageFps(float fps)
        {
            countFpsCalculation++;
            // Incremental mean. Windows of 60 then 30 give 0+(60-0)/1=60, then 60+(30-60)/2=45.
            currentAwerageFps += (fps - currentAwerageFps) / countFpsCalculation;
        }
    }
}

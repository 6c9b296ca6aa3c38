/*
 * Flashes a damage overlay: each hit raises the canvas group alpha, holds it for half a second,
 * then fades it to zero frame by frame.
 */
using System.Collections;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    [ExecuteInEditMode]
    public class DamageIndicatorBehaviour : MonoBehaviour
    {
        private const float StepAlpha = .4f;
        private const float StepAlphaDelay = .01f;
        
        [SerializeField] private CanvasGroup damageCanvasGroup;
        
        private IEnumerator damageCoroutine;
        private float currentAlpha;

        private void Start()
        {
            ChangeAlpha(0);
        }
        
        private void ChangeAlpha(float alpha)
        {
            damageCanvasGroup.alpha = alpha;
        }

        private IEnumerator RenderImpl()
        {
            // currentAlpha persists across restarted coroutines, so hits stack: starting from 0,
            // three quick hits give 0.4, then 0.8, then 1 because of the cap.
            currentAlpha = currentAlpha + StepAlpha < 1f ? currentAlpha + StepAlpha : 1;
            ChangeAlpha(currentAlpha);
            yield return new WaitForSeconds(.5f);
            // Fading drops alpha by 0.01 per frame, so a full alpha of 1 takes about 100 frames to
            // clear.
            while (currentAlpha > 0f)
            {
                currentAlpha = currentAlpha - StepAlphaDelay > 0f ? currentAlpha - StepAlphaDelay : 0;
                ChangeAlpha(currentAlpha);
                yield return null;
            }
        }
        
        public void Render()
        {
            // Stopping the running fade leaves currentAlpha at whatever value it had reached.
            if (null != damageCoroutine)
            {
                StopCoroutine(damageCoroutine);
                damageCoroutine = null;
            }
            damageCoroutine = RenderImpl();
            StartCoroutine(damageCoroutine);
        }
    }
}

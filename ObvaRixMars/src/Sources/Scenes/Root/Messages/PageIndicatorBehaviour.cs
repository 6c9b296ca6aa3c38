/*
 * Fades a page dot's colour towards its active or inactive colour when its page is shown or
 * hidden. Only one fade coroutine runs at a time, and a new call stops the old one. An inactive
 * object has its colour set at once instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Sources.Scenes.Root.Messages
{
    /// <summary>
    /// A page dot: lit for the page shown, dimmed for the others. The colour changes over a short
    /// fade unless asked to change at once.
    /// </summary>
    public class PageIndicatorBehaviour : MonoBehaviour
    {
        private const float FadeSeconds = 0.2f;

        [SerializeField] private Graphic dot;
        [SerializeField] private Color activeColor = Color.white;
        [SerializeField] private Color inactiveColor = new Color(1f, 1f, 1f, 0.3f);

        private Coroutine fading;

        public void SetActive(bool active, bool immediate = false)
        {
            if (dot == null)
            {
                // If no Graphic is assigned, the dot falls back to the Graphic on this object.
                dot = GetComponent<Graphic>();
            }

            var color = active ? activeColor : inactiveColor;
            // Stopping the running fade keeps two coroutines from writing the colour in the same
            // frame.
            if (fading != null)
            {
                StopCoroutine(fading);
                fading = null;
            }

            // A coroutine cannot be started on an inactive object, so the colour is set at once
            // instead.
            if (immediate || !gameObject.activeInHierarchy)
            {
                dot.color = color;
            }
            else
            {
                fading = StartCoroutine(Fade(color));
            }
        }

        private IEnumerator Fade(Color color)
        {
            var from = dot.color;
            // Each frame t advances by deltaTime / 0.2. At 60 fps that is about 0.083, so the fade
            // takes roughly 12 frames.
            for (var t = 0f; t < 1f; t += Time.deltaTime / FadeSeconds)
            {
                dot.color = new Color(Mathf.Lerp(from.r, color.r, t), Mathf.Lerp(from.g, color.g, t),
                    Mathf.Lerp(from.b, color.b, t), Mathf.Lerp(from.a, color.a, t));
                yield return null;
            }

            // The loop ends before t reaches 1, so the target colour is set exactly here.
            dot.color = color;
            fading = null;
        }
    }
}

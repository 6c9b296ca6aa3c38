/*
 * Fades the "_Opacity" float on the materials of every renderer under a transform, inactive ones
 * included. The fade runs over half a second, one step per frame, and can run from 0 to 1 or from
 * 1 to 0.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// Coroutines that fade the opacity of the shader of every renderer under a transform.
    /// </summary>
    public static class OpacityShaderAction
    {
        private const string OpacityKey = "_Opacity";
        private const float FadeSeconds = 0.5f;

        public static IEnumerator DoFadeIn(Transform transform)
        {
            return DoFade(transform, 0f, 1f);
        }

        public static IEnumerator DoFadeOut(Transform transform)
        {
            return DoFade(transform, 1f, 0f);
        }

        private static IEnumerator DoFade(Transform transform, float from, float to)
        {
            // Renderer.material gives each renderer its own material instance, so materials shared
            // with other objects are not changed.
            var materials = transform.GetComponentsInChildren<Renderer>(true)
                .Select(renderer => renderer.material)
                .Where(material => material != null)
                .ToArray();
            // Time advances by each frame's deltaTime. For example, at 0.25 s the fraction is 0.5.
            for (var time = 0f; time < FadeSeconds; time += Time.deltaTime)
            {
                foreach (var material in materials)
                {
                    material.SetFloat(OpacityKey, Mathf.Lerp(from, to, time / FadeSeconds));
                }

                yield return null;
            }

            // The loop stops before time reaches FadeSeconds, so this sets the exact end value.
            foreach (var material in materials)
            {
                material.SetFloat(OpacityKey, to);
            }
        }
    }
}

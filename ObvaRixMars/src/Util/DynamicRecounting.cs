/*
 * Coroutine extension that animates a UI Text counting from one integer to another in 0.05-second
 * steps, optionally pulsing an Animator trigger on each step.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Util
{
    public static class DynamicRecounting
    {
        const float SpeedRecount = 0.05f;

       
        /// <summary>
        /// A zero duration becomes one second. With 1 second, start 0 and end 100, that is 20 steps
        /// of 5 each. The loop stops when the converted value reaches endValue or the Text is
        /// destroyed.
        /// </summary>
        public static IEnumerator
            Recounting(this Text text, int endValue, int startValue = 0, TimeSpan duration = new TimeSpan(), Func<int, string> f = null, float delay = 0, bool isScaling = false)
        {
            f = f ?? (x => Strings.GetFormatedNumber(x));
            if (duration == new TimeSpan())
            {
                duration = new TimeSpan(0, 0, 1);
            }

            var allSteps = (float)duration.TotalSeconds / SpeedRecount;
            var deltaValue = endValue - startValue;
            var deltaValuePerStep = deltaValue / allSteps;

            float nextValue = startValue;

            yield return new WaitForSeconds(delay);

            while(RichNumber.ToInt(nextValue) != endValue && text != null) {
                nextValue += deltaValuePerStep;

                // Clamping any overshoot to endValue lets the loop reach its end even when the
                // per-step delta does not divide the range evenly.
                if ((deltaValuePerStep < 0 && nextValue < endValue) || (deltaValuePerStep > 0 && nextValue > endValue))
                {
                    nextValue = endValue;
                }

                text.text = f(RichNumber.ToInt(nextValue));

                if (isScaling)
                {
                    text.gameObject.GetComponent<Animator>().ResetTrigger("IsScale"); // это если кто-то гепнет анимку, то она не ассертнет
                    text.gameObject.GetComponent<Animator>().SetTrigger("IsScale");
                }

                yield return new WaitForSeconds(SpeedRecount);
            }
        }
    }
}

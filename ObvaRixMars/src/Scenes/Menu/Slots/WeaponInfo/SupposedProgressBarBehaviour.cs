/*
 * Shows two overlaid sliders, one for the current value and one for a projected value, plus a
 * label the caller supplies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo
{
    public class SupposedProgressBarBehaviour : MonoBehaviour
    {
        private const float MaxValue = 1f;
        private const float MinValue = 0f;
        private const float Epsilon = 0.005f;
        private const char PercentSymbol = '%';
        
        [SerializeField]
        private Text percentText;

        [SerializeField]
        private Slider currentSlider;

        [SerializeField]
        private Slider supposedSlider;

        public void SetValue(string displayText, float value, float nextValue = 0)
        {
            // Both values are clamped to 0..1: 0.4 and 1.3 give 0.4 and 1, and leaving out
            // nextValue leaves the projected bar empty.
            currentSlider.value = Mathf.Clamp(value, MinValue, MaxValue);
            supposedSlider.value = Mathf.Clamp(nextValue, MinValue, MaxValue);
            percentText.text = displayText;
        }
    }
}

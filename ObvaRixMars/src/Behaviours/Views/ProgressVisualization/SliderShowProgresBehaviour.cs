/*
 * Mirrors the combined Progress into a UI slider each frame. It writes the value only when
 * IsEqualsFloat reports a difference.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
    public class SliderShowProgresBehaviour: BaseCollectingProgressBehavior
    {
        [SerializeField] private Slider progresSlider;

        private void Awake()
        {
            if (progresSlider == null)
            {
                // Falls back to a Slider on the same GameObject when none is assigned.
                progresSlider = GetComponent<Slider>();
            }
        }
        
        private void Update()
        {
            if (!progresSlider.value.IsEqualsFloat(Progress))
            {
                progresSlider.value = Progress;
            }
        }
    }
}

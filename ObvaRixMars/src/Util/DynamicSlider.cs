/*
 * Sizes and positions a bar-style RectTransform. Widths scale from the width the bar had at Awake,
 * with a value of 1000 mapping to that full width. The parent is widened to fit two bars plus a
 * fixed 115 margin.
 */
using UnityEngine;

namespace ObvaRix.Mars.Util {
    public class DynamicSlider : MonoBehaviour {
        const float MaxHealth = 1000;

        const int MinParentSize = 115;

        float defaultWidth;

        RectTransform rectTransform;

        [SerializeField]
        RectTransform textTransform;

        public RectTransform TextTransform {
            get { return textTransform; }
        }

        void Awake () {
            rectTransform = GetComponent<RectTransform>();
            // Captured once before any resizing, so later widths stay proportional to the original
            // size instead of compounding.
            defaultWidth = rectTransform.sizeDelta.x;
        }

        /* Public */

        public void SetSliderValue (int value) {
            float pixelValue = GetPixelValue(value);
            rectTransform.sizeDelta = new Vector2(pixelValue, rectTransform.sizeDelta.y);
        }

        public void SetSliderPivot (RectTransform target, float heightTextSize) {
            float newPosition = target.localPosition.x + target.sizeDelta.x;
            rectTransform.localPosition = new Vector2(newPosition, rectTransform.localPosition.y);
            // Example: a target at x 0 with width 40 and a text size of 60 gives newPosition 40
            // and heightTextPos 70, so the label is offset 30 to the right. Otherwise it sits at
            // the bar's origin.
            float heightTextPos = target.localPosition.x + heightTextSize + 10;
            if (heightTextPos > newPosition) {
                Vector3 scale = new Vector3(heightTextPos - newPosition, 0, 0);
                textTransform.anchoredPosition = scale;
            } else {
                textTransform.anchoredPosition = Vector3.zero;
            }
        }

        public void SetParentSize (int valueOne, int valueTwo) {
            float widthFirstSlider = GetPixelValue(valueOne);
            float widthSecondSlider = GetPixelValue(valueTwo);
            float newWidth = DynamicSlider.MinParentSize + widthFirstSlider + widthSecondSlider;
            var parent = transform.parent.GetComponent<RectTransform>();
            parent.sizeDelta = new Vector2(newWidth, parent.sizeDelta.y);
        }

        /* Private */

        float GetPixelValue (int value) {
            // Example: a default width of 200 and a value of 500 give 100 pixels.
            return defaultWidth * (value / DynamicSlider.MaxHealth);
        }
    }
}

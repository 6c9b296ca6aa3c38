/*
 * Keeps this object's RectTransform sizeDelta equal to that of an assigned child RectTransform,
 * checking each frame and copying only when they differ.
 */
namespace ObvaRix.Mars.Util
{
    using UnityEngine;

    [RequireComponent(typeof(RectTransform))]
    public class UiParentSize : MonoBehaviour
    {
        // Child must also be an UI child
        [SerializeField]
        private RectTransform childTransform;

        /// <summary>
        /// Cached in Awake, so Update and UpdateSize depend on Awake having run first.
        /// </summary>
        private RectTransform rectTransform;

        private void Awake()
        {
            this.rectTransform = this.GetComponent<RectTransform>();
        }

        private void Update()
        {
            // Vector2 inequality is approximate, so differences below Unity's tolerance never
            // trigger a copy.
            if (this.rectTransform.sizeDelta != this.childTransform.sizeDelta)
            {
                this.UpdateSize();
            }
        }

        private void UpdateSize()
        {
            // Get child hierarchy height/width
            float width = this.childTransform.sizeDelta.x;
            float height = this.childTransform.sizeDelta.y;

            // Update parent hierarchys size
            this.rectTransform.sizeDelta = new Vector2(width, height);
        }
    }
}

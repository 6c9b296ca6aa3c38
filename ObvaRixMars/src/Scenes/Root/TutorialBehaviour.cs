/*
 * Each time the panel is enabled, it fills the tutorial's labels with upper-cased text from
 * @_.GetString, choosing the crafting set or the autofire set according to a serialized flag.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Root
{
    public class TutorialBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Selects the crafting text set; when false, the autofire set is used.
        /// </summary>
        [SerializeField] private bool isCrafting;
        [Header("Localization")] [SerializeField]
        private Text titleText;

        [SerializeField] private Text noticeText;
        [SerializeField] private Text topText;
        [SerializeField] private Text rightText;
        [SerializeField] private Text bottomText;
        [SerializeField] private Text leftText;

        [UsedImplicitly]
        private void OnEnable()
        {
            if (isCrafting)
            {
                titleText.text = @_.GetString("Crafting").ToUpper();
                noticeText.text = @_.GetString("Create powerful weapons").ToUpper();
                topText.text = @_.GetString("Crafting parts").ToUpper();
                rightText.text = @_.GetString("Your inventory").ToUpper();
                bottomText.text = @_.GetString("Swap weapons").ToUpper();
                leftText.text = @_.GetString("Craft weapons").ToUpper();
            }
            else
            {
                // The autofire set has no top label, so topText keeps whatever text it already
                // has.
                titleText.text = @_.GetString("Autofire").ToUpper();
                noticeText.text = @_.GetString("Aim at enemy to fire automatically").ToUpper();
                rightText.text = @_.GetString("Aim").ToUpper();
                bottomText.text = @_.GetString("Swap weapons").ToUpper();
                leftText.text = @_.GetString("Move").ToUpper();
            }
        }
    }
}

/*
 * Fills one reward card view: Init writes the given count string into the text, swaps the card
 * sprite, and tints both the background and the shine image with the same color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
    public class CardRewardBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text countText;

        [SerializeField]
        private Image cardImage;

        [SerializeField]
        private Image backgroundImage;

        [SerializeField]
        private Image shineImage;


        public void Init(string count, Sprite sprite, Color color)
        {
            countText.text = count;
            cardImage.sprite = sprite;
            backgroundImage.color = color;
            shineImage.color = color;
        }
    }
}

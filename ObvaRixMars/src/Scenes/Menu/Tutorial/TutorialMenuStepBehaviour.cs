/*
 * Fills one tutorial step card through Init, setting the icon, the title in upper case and the
 * info text. The title must not be null, since ToUpper is called on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial
{
    public class TutorialMenuStepBehaviour : MonoBehaviour
    {
        [SerializeField] private Image iconImage;
        [SerializeField] private Text titleText;
        [SerializeField] private Text infoText;
        
        public void Init(Sprite icon, string title, string info)
        {
            iconImage.sprite = icon;
            titleText.text = title.ToUpper();
            infoText.text = info;
        }
    }
}

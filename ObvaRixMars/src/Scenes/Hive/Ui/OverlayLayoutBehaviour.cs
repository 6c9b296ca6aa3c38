/*
 * Drives the hive overlay: it picks which tutorial panel to show from a stored preference and
 * writes status text, switching to an output view with a button when output text is given.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class OverlayLayoutBehaviour : MonoBehaviour
    {
        [SerializeField] private Text noticeText;
        [SerializeField] private Text outputText;
        [SerializeField] private Image logo;
        [SerializeField] private Button button;
        [SerializeField] private GameObject craftTutorialObject;
        [SerializeField] private GameObject controlsTutorialObject;

        public void RenderTutorial()
        {
            GameObjects.NotActive(craftTutorialObject, controlsTutorialObject);
            // The flag read here is negated and written back, so the next call reads the opposite
            // value and shows the other panel.
            var firstTutorial = PlayerPrefs.GetInt("TutorialCount").ToBool();
            craftTutorialObject.SetActive(firstTutorial);
            controlsTutorialObject.SetActive(!firstTutorial);
            firstTutorial = !firstTutorial;
            PlayerPrefs.SetInt("TutorialCount", firstTutorial.ToInt());
        }
        
        public void RenderText(string notice, bool isError = false, string output = null)
        {
            noticeText.text = notice;
            noticeText.color = isError ? Color.red : Color.white;
			
            // Without output, only the output text is hidden, and the logo and button keep their
            // current state.
            if (string.IsNullOrEmpty(output))
            {
                GameObjects.NotActive(outputText);
                return;
            }
			
            GameObjects.Active(outputText, button);
            GameObjects.NotActive(logo);
            outputText.text = output;
        }
    }
}

/*
 * Holds one reward row's count label and lets the level-up screen replace its text, rich-text
 * color tags included.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.LevelUp
{
    public class ReawardBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text countRevardText;

        public void SetRevardText(string text)
        {
            countRevardText.text = text;
        }
    }
}

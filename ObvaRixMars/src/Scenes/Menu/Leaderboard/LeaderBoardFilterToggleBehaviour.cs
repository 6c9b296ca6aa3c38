/*
 * Holds the editor-assigned parts of one leaderboard filter toggle (its filter type, Toggle, title
 * Text, Shadow and two Images) and exposes them through read-only properties so other code can
 * style the toggle and listen to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    /// <summary>
    /// Тогл кнопка свича
    /// </summary>
    public class LeaderBoardFilterToggleBehaviour : MonoBehaviour
    {
        [SerializeField] private LeaderboardFilterBehaviour.FilterType type;
        [SerializeField] private Toggle toggle;
        [SerializeField] private Text titleText;
        [SerializeField] private Shadow shadow;
        [SerializeField] private Image bgrImage;
        [SerializeField] private Image triangeImage;

        public LeaderboardFilterBehaviour.FilterType FilterType => type;
        public Toggle FiterTogle => toggle;
        public Text TitleText => titleText;
        public Image BgrImage => bgrImage;
        public Image TriangeImage => triangeImage;
        public Shadow Shadow => shadow;

        private void Reset()
        {
            // Reset runs when the component is added or reset in the editor.
            // GetComponentInChildren also searches this object itself before its children.
            toggle = GetComponent<Toggle>();
            bgrImage = GetComponent<Image>();
            triangeImage = GetComponentInChildren<Image>();
            titleText = GetComponentInChildren<Text>();
        }
    }
}

/*
 * Renders one leaderboard row from a LeaderboardPlayerDef and hides itself when handed null. Text
 * fields show the formatted position, name, level and either weekly or overall rating points. The
 * row's two colors depend on whether it is the signed-in account, in the top three, or at an even
 * or odd position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    /// <summary>
    /// Элемент лидерборда.
    /// </summary>
    public class PlayerItemBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Трансформ.
        /// </summary>
        public RectTransform RectTransform { get { return rectTransform; } }
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Text positionText;
        [SerializeField]
        private Text playerNameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text statisticText;
        [SerializeField]
        private Image countryImage;
        [SerializeField]
        private Image bgrImage;
        [SerializeField]
        private Image positionImage;
        [SerializeField]
        private Image youImage;
        [SerializeField]
        private Color firstBgrColor;
        [SerializeField]
        private Color firstPosColor;
        [SerializeField]
        private Color secondBgrColor;
        [SerializeField]
        private Color secondPosColor;
        [SerializeField]
        private Color thirdBgrColor;
        [SerializeField]
        private Color thirdPosColor;
        [SerializeField]
        private Color oddBgrColor;
        [SerializeField]
        private Color oddPosColor;
        [SerializeField]
        private Color evenPlayerBgrColor;
        [SerializeField]
        private Color evenPlayerPosColor;
        [SerializeField]
        private Color youPosColor;
        [SerializeField]
        private Color youBgrColor;

        private void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor, so the
            // serialized reference is filled from the same GameObject.
            rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Обновление элемента.
        /// </summary>
        public void UpdateValue(LeaderboardPlayerDef player)
        {
            // A null entry, such as a gap marker in a merged leaderboard list, deactivates the row
            // and leaves its previous contents as they were.
            gameObject.SetActive(player != null);
            if (player != null)
            {
                var position = player.Index;
                positionText.text = Strings.GetFormatedNumber(position);
                playerNameText.text = player.UserName;
                levelText.text = string.Format("{0}", player.Level);
                // Rows tagged with WeeklyPeriodParam show WeekRatingPoints. Any other SearchParam,
                // including null, shows RatingPoints.
                statisticText.text = LeaderboardFilterBehaviour.WeeklyPeriodParam.Equals(player.SearchParam) ? Strings.GetFormatedNumber(player.WeekRatingPoints) : Strings.GetFormatedNumber(player.RatingPoints);
                var youPlayer = AuthorizationManager.Instance.CurrentAccount.Id.Equals(player.PlayerId);
                // The current account's colors take precedence over the top-three colors, so a
                // player ranked first still gets the "you" colors.
                var colors = youPlayer ? new Tuple<Color, Color>(youBgrColor, youPosColor) : GetColors(position);
                bgrImage.color = colors.Item1;
                positionImage.color = colors.Item2;
                // The flag sprite is looked up by country code through the
                // MenuItemStorageBehaviour singleton.
                countryImage.sprite = MenuItemStorageBehaviour.Instance.GetFlagIcon(player.CountryCode);
                youImage.gameObject.SetActive(youPlayer);
            }
        }

        // получение цвета игрока, в соответствии с его позицией
        private Tuple<Color, Color> GetColors(int position)
        {
            Tuple<Color, Color> colors;
            switch (position)
            {
                case 1:
                    colors = new Tuple<Color, Color>(firstBgrColor, firstPosColor);
                    break;
                case 2:
                    colors = new Tuple<Color, Color>(secondBgrColor, secondPosColor);
                    break;
                case 3:
                    colors = new Tuple<Color, Color>(thirdBgrColor, thirdPosColor);
                    break;
                default:
                    // Example: position 4 uses the even colors and 5 the odd ones. Zero also lands
                    // on the even pair and negative odd values on the odd pair.
                    colors = position % 2 == 0 ? new Tuple<Color, Color>(evenPlayerBgrColor, evenPlayerPosColor) : new Tuple<Color, Color>(oddBgrColor, oddPosColor);
                    break;
            }
            return colors;
        }
    }
}

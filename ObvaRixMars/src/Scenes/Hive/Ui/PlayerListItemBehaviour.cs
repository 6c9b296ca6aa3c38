/*
 * Fills one player list row from a HiveActor: name, level text, country flag, and a title color
 * that marks the local player or an ally.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class PlayerListItemBehaviour : MonoBehaviour
    {
        private const string SelfColor = "#FEBE00";
        private const string AllyColor = "#00C7FF";
		
        [SerializeField] private Text titleText;
        [SerializeField] private Image flagImage;
        [SerializeField] private Text levelText;
		
        public void Render(HiveActor actor, bool isLocal, bool isAlly)
        {
            var name = actor.DisplayName;
            // A null name becomes an empty title.
            var title = string.IsNullOrEmpty(name) ? string.Empty : name;
            var level = actor.Level;
			
            titleText.text = title;
            // Local wins over ally when both are true, and every other player is shown in white.
            titleText.color =
                isLocal
                    ? RichUnity.TryParseColor(SelfColor)
                    : isAlly
                        ? RichUnity.TryParseColor(AllyColor)
                        : Color.white;
            // The localized format string is uppercased before the level is inserted.
            levelText.text = string.Format(_.GetString("Level {0}").ToUpper(), level);
            flagImage.sprite = MenuItemStorageBehaviour.Instance.GetFlagIcon(actor.CountryCode);
        }
    }
}

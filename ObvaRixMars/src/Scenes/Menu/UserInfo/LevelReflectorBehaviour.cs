/*
 * Shows the player's level as text built from the "Level {0}" format returned by _.GetString.
 * Start registers the Level property, and its callback ignores its argument and reads Data.Level
 * instead. The Text is cached in Awake, so it is set before Start registers the callback.
 */
using System.Linq.Expressions;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.UserInfo
{
    /// <summary>
    /// User level
    /// </summary>
    public class LevelReflectorBehaviour : MetaReflectorBehaviour
    {
        private Text levelText;

        private void Awake()
        {
            levelText = GetComponent<Text>();
        }

        private void Start()
        {
            Init<int>(x => x.Level,
                x => x.Level,
                (x) => UpdatedUi());
        }

        private void UpdatedUi()
        {
            levelText.text = string.Format(_.GetString("Level {0}"), Data.Level);
        }
    }
}

/*
 * Keeps a label showing the player's power level: once started, it follows the PowerLevel value
 * and rewrites the Text with a caption and the formatted number.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerLevelTextBehaviour : MetaReflectorBehaviour
    {
        [SerializeField]
        private Text text;

        private void Reset()
        {
            // Unity calls Reset when the component is added or reset in the editor, so this fills
            // in the Text on the same object by default.
            text = GetComponent<Text>();
        }

        /// <summary>
        /// The label is refreshed from the power level value whenever it updates.
        /// </summary>
        private void Start()
        {
            Init(x => x.PowerLevel, x => x.PowerLevel, UpdatePowerLevel);
        }

        private void UpdatePowerLevel(int powerLevel)
        {
            // The caption is upper-cased and then followed by a space and the number.
            text.text = $"{@_.GetString("Collection level").ToUpper()} {Strings.GetFormatedNumber(powerLevel)}";
        }
    }
}

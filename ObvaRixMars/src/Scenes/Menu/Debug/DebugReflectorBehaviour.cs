/*
 * A debug panel, derived from MetaReflectorBehaviour, that shows the player's power level, power
 * points and saved-game count as formatted numbers. Its game object is activated through
 * WxDebug.Apply. Each Init call connects one meta value to the handler that rewrites its text
 * field.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Debug
{
    public class DebugReflectorBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private Text countGameText;
        [SerializeField] private Text powerLevelText;
        [SerializeField] private Text powerPopintsText;

        private void Start()
        {
            WxDebug.Apply(() => GameObjects.Active(gameObject));
            // The three Init calls are independent; each passes the selectors and the setter for
            // one text field.
            Init(x => x.PowerLevel, x => x.PowerLevel, ChangePowerLevel);
            Init(x => x.PowerPoints, x => x.PowerPoints, ChangePowerPopints);
            Init(x => x.CountGameSave, x => x.CountGameSave, ChangeGameSave);
        }

        private void ChangeGameSave(int countGameSave)
        {
            countGameText.text = Strings.GetFormatedNumber(countGameSave);
        }

        private void ChangePowerLevel(int powerLevel)
        {
            powerLevelText.text = Strings.GetFormatedNumber(powerLevel);
        }

        private void ChangePowerPopints(int powerPoints)
        {
            powerPopintsText.text = Strings.GetFormatedNumber(powerPoints);
        }
    }
}

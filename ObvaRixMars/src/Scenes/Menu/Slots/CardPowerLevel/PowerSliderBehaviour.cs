/*
 * Shows the player's power points against the next power level threshold as a slider and an
 * optional "points/next" text. Start passes UpdateValue to the inherited Init for both PowerPoints
 * and PowerLevel, so the bar is redrawn when either one changes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using MetaSettings = ObvaRix.Mars.Settings.Meta.MetaSettings;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerSliderBehaviour : MetaReflectorBehaviour
    {
        [SerializeField]
        private Slider slider;

        [SerializeField]
        private Text powerValueText;

        private void Start()
        {
            Init(x => x.PowerPoints, x => x.PowerPoints, x => UpdateValue());
            Init(x => x.PowerLevel, x => x.PowerLevel, x => UpdateValue());
        }

        private void UpdateValue()
        {
            // While the level or the points are 0, nothing is updated and the slider keeps its
            // previous value.
            if (Data.PowerLevel != 0 && Data.PowerPoints != 0)
            {
                // Level thresholds come from settings and are matched by LevelId; if the current
                // level is not listed, the update is skipped.
                var powerlevelRequestModels = MetaSettings.Settings.PowerLevels
                    .FirstOrDefault(x => x.LevelId == Data.PowerLevel);

                var nextPowerlevelRequestModels = MetaSettings.Settings.PowerLevels
                    .FirstOrDefault(x => x.LevelId == Data.PowerLevel + 1);

                if (powerlevelRequestModels != null)
                {
                    var currentSliderValue = powerlevelRequestModels.MinPowerPoints;

                    // The last listed level has no next entry, so its own threshold is used as the
                    // target.
                    var nextSliderValue = (nextPowerlevelRequestModels != null
                        ? nextPowerlevelRequestModels.MinPowerPoints
                        : currentSliderValue);

                    var normalizedSliderValue = nextSliderValue - currentSliderValue;
                    var normalizedPowerPoints = Data.PowerPoints - currentSliderValue;

                    if (normalizedSliderValue < normalizedPowerPoints)
                    {
                        normalizedSliderValue = normalizedPowerPoints;
                    }

                    // The bar is total points over the next threshold, not progress within the
                    // level. Example: thresholds 100 and 250 with 180 points give 0.72 and the
                    // text "180/250".
                    var sliderValue = Data.PowerPoints / (float) nextSliderValue;

                    slider.value = sliderValue;

                    if (powerValueText != null)
                    {
                        string valueString = $"{Data.PowerPoints}/{nextSliderValue}";
                        powerValueText.text = valueString;
                    }
                }
            }
        }
    }
}

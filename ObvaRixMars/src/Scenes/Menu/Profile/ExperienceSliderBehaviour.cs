/*
 * Drives a progress slider and an optional "current/max XP" label showing how far the player's
 * experience has moved through the current power level, using the PowerLevels table in
 * MetaSettings. Experience and Level values both arrive through Init callbacks. A level change
 * reruns the experience update because the bar's bounds depend on the level. Every update stops
 * any running fill animation before starting a new one.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class ExperienceSliderBehaviour : MetaReflectorBehaviour {
        [SerializeField]  private Slider levelProgress;
        [SerializeField]  private Text subscriptionProgressText;
        private int lastUpdateLevel;
        private IEnumerator coroutine;

        private void Start() {
            Init(x => x.Experience, x => x.Experience, UpdatedExperience);
            Init(x => x.Level, x => x.Level, UpdatedLevel);
        }

        private void UpdatedLevel(int level) {
            // Only a real level change redraws, since the level decides which two thresholds bound
            // the bar.
            if (level != lastUpdateLevel)
                UpdatedExperience(Data.Experience);

            lastUpdateLevel = level;
        }

        private void UpdatedExperience(int experience) {
            // Level 0 draws nothing.
            if (Data.Level != 0) {
                var currentLevel = MetaSettings.Settings.PowerLevels.FirstOrDefault(x => x.LevelId == Data.Level);
                var latLevel = MetaSettings.Settings.PowerLevels.FirstOrDefault(x => x.LevelId == Data.Level + 1);
                
                if (currentLevel != null) {
                    // The bar spans this level's MinXp to the next level's MinXp; e.g. 100 and 300
                    // with 200 XP gives 100 / 200 = 0.5 and the label "200/300 XP". With no next
                    // level, max equals min, so any experience above it fills the bar.
                    int min = currentLevel.MinXp;
                    int max = latLevel?.MinXp ?? min;
                    
                    float range = max - min;
                    float current = experience - min;
                    
                    // Widening the range to the current value caps the result at 1 once experience
                    // passes the next threshold.
                    if (range < current)
                        range = current;
                    
                    float result = current / range;
                    
    
                    if (coroutine != null) {
                        StopCoroutine(coroutine);
                        coroutine = null;
                    }
    
                    coroutine = RenderLevelProgress(result);
                    StartCoroutine(coroutine);
    
                    if (subscriptionProgressText != null) {
                        string value = $"{experience}/{max} XP";
                        subscriptionProgressText.text = value;
                    }
                }
            }


            lastUpdateLevel = Data.Level;
        }

        /// <summary>
        /// Fills upward by the frame's delta time, so one unit per second. If the target is below
        /// the slider's value, the loop is skipped and the bar jumps straight down.
        /// </summary>
        private IEnumerator RenderLevelProgress(float value) {
            float current = levelProgress.value;

            while (current < value) {
                current += Time.deltaTime;
                levelProgress.value = current;
                yield return null;
            }

            levelProgress.value = value;
            coroutine = null;
        }
    }
}

/*
 * Puts a button on a five-second cooldown. SprayButtonCooldown starts or restarts a coroutine that
 * disables the button and fills cooldownImage from 0 toward 1 each frame. At the end the image is
 * set full and the button is re-enabled. Start must have run so the button has been found.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Views
{
    /// <summary>
    /// Вешается на кнопку спрея
    /// </summary>
    public class SprayButtonBehaviour : MonoBehaviour 
    {
        [SerializeField]
        private Image cooldownImage;

        private Button button;
        private IEnumerator sprayCooldownCoroutine;

        private const float CooldownTime = 5f;   
    
        private void Start()
        {
            button = GetComponent<Button>();
        }

        /// <summary>
        /// запускает кулдаун кнопки
        /// </summary>
        public void SprayButtonCooldown()
        {
            // A new call restarts the cooldown from zero instead of running two at once.
            if (sprayCooldownCoroutine != null)
            {
                StopCoroutine(sprayCooldownCoroutine);
                sprayCooldownCoroutine = null;
            }

            sprayCooldownCoroutine = ButtonCooldown();
            StartCoroutine(sprayCooldownCoroutine);
        }

        private IEnumerator ButtonCooldown()
        {
            button.interactable = false;
            var timer = 0.0f;
            
            while (timer <= CooldownTime)
            {
                // The fill uses the time before this frame's increment, so the first frame shows
                // 0; e.g. 2.5 s in shows 0.5.
                var result = timer / CooldownTime;
                timer += Time.deltaTime;

                cooldownImage.fillAmount = result;
                yield return null;
            }

            cooldownImage.fillAmount = 1;
            button.interactable = true;
            
            sprayCooldownCoroutine = null;
        }
    }
}

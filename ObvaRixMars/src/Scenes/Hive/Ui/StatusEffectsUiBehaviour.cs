/*
 * Shows status effect icons, each an inspector-configured pair of a GameObject and an optional
 * cooldown Image. Icons can be switched directly, or shown with a radial cooldown that empties
 * over a given time and then hides the icon. Only one cooldown coroutine is tracked for the whole
 * component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class StatusEffectsUiBehaviour : MonoBehaviour
    {
        [Header("Effects")] 
        [SerializeField] private EffectIcons sprintIcon;
        [SerializeField] private EffectIcons crouchIcon;
        [SerializeField] private EffectIcons invisibleIcon;
        [SerializeField] private EffectIcons decelerationIcon;

        private IEnumerator cooldownRoutine;

        public EffectIcons SprintIcon { get { return sprintIcon; } }
        public EffectIcons CrouchIcon { get { return crouchIcon; } }
        public EffectIcons InvisibleIcon { get { return invisibleIcon; } }
        public EffectIcons DecelerationIcon { get { return decelerationIcon; } }

        public void SetActiveIcon(EffectIcons icon, bool isActive)
        {
            if (isActive)
            {
                // A newly shown icon moves to sibling index 0, so the latest activated effect
                // appears first, while an icon already visible keeps its place.
                if (!icon.IconObject.activeSelf)
                {
                    icon.IconObject.transform.SetSiblingIndex(0);
                }
            }
            icon.IconObject.SetActive(isActive);
        }

        public void SetActiveIcon(EffectIcons icon, float time)
        {
            if (null == icon.CooldownIcon) return;
            
            SetActiveIcon(icon, true);
            // Starting a timed icon stops any cooldown still running, including one for a
            // different icon.
            if (null != cooldownRoutine)
            {
                StopCoroutine(cooldownRoutine);
                cooldownRoutine = null;    
            }

            cooldownRoutine = Cooldown(icon, time);
            StartCoroutine(cooldownRoutine);
        }

        private IEnumerator Cooldown(EffectIcons icon, float time)
        {
            var currentTime = 0f;
            icon.CooldownIcon.fillAmount = 1;
            while (icon.CooldownIcon.fillAmount > 0)
            {
                // Lerp clamps its factor, so fill reaches 0 once the elapsed time reaches time;
                // with time 2, fill is 0.5 after 1 second. Time is added after the fill is set, so
                // the first frame shows a full icon.
                icon.CooldownIcon.fillAmount = Mathf.Lerp(1f, 0, currentTime / time);
                currentTime += Time.deltaTime;
                yield return null;
            }
            SetActiveIcon(icon, false);
            cooldownRoutine = null;
        }

        [System.Serializable]
        public class EffectIcons
        {
            [SerializeField] private GameObject iconObject;
            [SerializeField] private Image cooldownIcon;

            public GameObject IconObject { get { return iconObject; } }
            public Image CooldownIcon { get { return cooldownIcon; } }
        }
    }
}

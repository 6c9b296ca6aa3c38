/*
 * Keeps the styling of a set of leaderboard filter toggles in line with their on/off state. Start
 * paints every toggle once. After that, whenever any toggle switches on, all toggles are repainted
 * together and a click sound plays, so the highlight moves in one pass.
 */
using UnityEngine;
using UniRx;
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    /// <summary>
    /// Дизайн фильтра лидерборда.
    /// </summary>
    public class FilterToggleDesignBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Color selectedTextColor;
        [SerializeField]
        private Color unselectedTextColor;
        [SerializeField]
        private Color slectedBgrColor;
        [SerializeField]
        private Color unselectedBgrColor;
        [SerializeField]
        private LeaderBoardFilterToggleBehaviour[] toggles;

        private void Awake()
        {
            foreach (var toggle in toggles)
            {
                if (null != toggle && null != toggle.FiterTogle)
                {
                    // Only the switch to on passes the filter. Turning a toggle off triggers
                    // neither a repaint nor a sound.
                    toggle.FiterTogle.OnValueChangedAsObservable().Where(x => x).Subscribe(_ =>
                    {
                        UpdateDesignToggles();
                        SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                    });
                }
            }
        }

        private void Start()
        {
            // This covers the state the toggles start in, since Awake only reacts to later
            // changes.
            UpdateDesignToggles();
        }

        private void UpdateDesignToggles()
        {
            foreach (var toggle in toggles)
            {
                if (null != toggle && null != toggle.FiterTogle)
                {
                    UpdateDesign(toggle);
                }
            }
        }

        // обновление дизайна тоггла в завизимости от его состояния
        private void UpdateDesign(LeaderBoardFilterToggleBehaviour toggle)
        {
            // Selected means no shadow, the triangle shown and the selected colors. Unselected is
            // the exact reverse.
            var isSelected = toggle.FiterTogle.isOn;
            toggle.Shadow.enabled = !isSelected;
            toggle.TitleText.color = isSelected ? selectedTextColor : unselectedTextColor;
            toggle.BgrImage.color = isSelected ? slectedBgrColor : unselectedBgrColor;
            toggle.TriangeImage.enabled = isSelected;
        }
    }
}

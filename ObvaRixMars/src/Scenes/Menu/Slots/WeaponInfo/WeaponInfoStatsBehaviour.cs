/*
 * Fills the weapon stats part of the card: the class icon and name, and five stat bars. Each bar
 * shows the current value and, when an upgrade is possible, how much the next level adds. SetCard
 * reads the current and upgraded details from the blueprint and sends each parameter's display
 * text and its two bar values to one slider. GetDisplayValue builds the rich-text label and leaves
 * out the increase when both values are equal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo
{
    public class WeaponInfoStatsBehaviour : MonoBehaviour
    {
        [SerializeField] private Image weaponClassImage;
        [SerializeField] private Text textClassName;
        [SerializeField] private SupposedProgressBarBehaviour[] propertySliders;

        private void Reset()
        {
            // Reset runs when the component is added or reset in the editor, and it fills the
            // slider array from the child objects.
            propertySliders = GetComponentsInChildren<SupposedProgressBarBehaviour>();
        }

        public void SetCard(BlueprintDef blueprintInfo)
        {
            var weaponType = blueprintInfo.Token.Type.GetWeaponType();
            textClassName.text = weaponType.GetWeaponName();
            weaponClassImage.sprite = MenuItemStorageBehaviour.Instance.GetWeaponTypeIcon(weaponType);
            // The five slider indexes are fixed to the five parameters, so any other array length
            // logs an error and leaves the sliders unchanged.
            if (propertySliders.Length == 5)
            {
                var nextInfo = blueprintInfo.CurrentDetail;
                var newInfo = nextInfo;
                // The upgraded detail is used only when more cards are needed and the blueprint
                // reports that it can update. Otherwise both values are the current detail, so no
                // increase appears.
                if (blueprintInfo.CountCardForNextLevel > 0
                    && blueprintInfo.CanUpdate)
                {
                    newInfo = blueprintInfo.UpdatedDetail;
                }

                propertySliders[0].SetValue(GetDisplayValue(nextInfo.Param1D, newInfo.Param1D), nextInfo.Param1V, newInfo.Param1V);
                propertySliders[1].SetValue(GetDisplayValue(nextInfo.Param2D, newInfo.Param2D, _.GetString("RPS")), nextInfo.Param2V, newInfo.Param2V);
                // Parameters 3 and 5 are multiplied by 100 before display, so 0.25 shows as 25
                // with the localized percent label.
                propertySliders[2].SetValue(GetDisplayValue(nextInfo.Param3D * 100, newInfo.Param3D * 100, _.GetString("%")), nextInfo.Param3V, newInfo.Param3V);
                propertySliders[3].SetValue(GetDisplayValue(nextInfo.Param4D, newInfo.Param4D, _.GetString("meters")), nextInfo.Param4V, newInfo.Param4V);
                propertySliders[4].SetValue(GetDisplayValue(nextInfo.Param5D * 100, newInfo.Param5D * 100, _.GetString("%")), nextInfo.Param5V, newInfo.Param5V);
            }
            else
            {
                WxLogger.Err("Need fix PropertySliders");
            }
        }
        
        private string GetDisplayValue(float current, float next, string namePar = null)
        {
            
            // Equal values, within RichNumber's float tolerance, show only the current value.
            // Otherwise the difference follows in a second color. For example, current 1.5 and
            // next 2 give 1.5 then (+0.5). The 0.## format keeps at most two decimals, and the
            // unit label, when given, comes last.
            var display = RichNumber.IsEqualsFloat(current, next)
                ? namePar != null
                    ? $"<color=\"#9D9DBFFF\">{current:0.##} {namePar}</color>"
                    : $"<color=\"#9D9DBFFF\">{current:0.##}</color>"
                : namePar != null
                    ? $"<color=\"#9D9DBFFF\">{current:0.##}</color><color=\"#FFCD02FF\">(+{next - current:0.##})</color> <color=\"#9D9DBFFF\">{namePar}</color>"
                    : $"<color=\"#9D9DBFFF\">{current:0.##}</color><color=\"#FFCD02FF\">(+{next - current:0.##})</color>";
            return display;
        }
    }
}

/*
 * Shows the Soft value in the Text on the same object. The first value is written directly, and
 * later changes animate a count from the previous value.
 */
using UnityEngine.UI;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
	public class SoftReflectorBehaviour : MetaPropertyReflectorBehaviour<long>
	{
		private Text sofText;
		private int currentValue;

		private void Start()
		{
			sofText = GetComponent<Text>();
			Init(x => x.Soft, x => x.Soft);
		}

		protected override void UpdatedPropertyValue(long value)
		{
			// Zero stands for "nothing shown yet", so after a real balance of zero the next change
			// is also written without animation. Values are narrowed to int for the counter.
			if (currentValue == 0)
			{
				sofText.text = Strings.GetFormatedNumber(value);
				currentValue = (int)value;
			}
			else
			{
				StartCoroutine(DynamicRecounting.Recounting(sofText, (int)value, currentValue));
				currentValue = (int)value;
			}
		}
	}
}

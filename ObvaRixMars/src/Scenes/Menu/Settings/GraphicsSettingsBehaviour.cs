/*
 * Maps a three-step quality slider to the levels Fast, Normal and Improved held in
 * Quality.Current. Initialize runs on Awake and on every OnEnable and sets the slider from the
 * current level. Slider moves and the reset button pass through SetQuality(float), which applies
 * the level and logs analytics only when it changes.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
	public class GraphicsSettingsBehaviour : MonoBehaviour
	{
		[SerializeField] private Slider qualitySlider;
		[SerializeField] private Button resetButton;

		[UsedImplicitly]
		private void Awake()
		{
			Initialize();

			qualitySlider.OnValueChangedAsObservable().Subscribe(x =>
			{
				SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
				// Every slider change calls DefaultSettingsBehaviour.SetDefaultSettings before the
				// quality is applied.
				DefaultSettingsBehaviour.SetDefaultSettings();
				SetQuality(x);
			});

			resetButton.OnClickAsObservable().Subscribe(_ =>
			{
				SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
				var val = DefaultSettingsBehaviour.GetDefaultQuality();
				SetQuality(val);
			});
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			Initialize();
		}

		private void SetQuality(float id)
		{
			var quality = string.Empty;
			// The float is truncated, so 0 gives Fast, 2 gives Improved, and anything else, such
			// as 1 or 1.7, gives Normal.
			switch ((int)id)
				{
					case 0:
						quality = "Fast";
						break;
					case 2:
						quality = "Improved";
						break;
					default:
						quality = "Normal";
						break;
				}

			SetQuality(quality);
		}

		private void SetQuality(string quality)
		{
			if (Quality.Current != quality)
			{
				SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
				Quality.Current = quality;
				AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.ChangeGraphicQuality,
					new Dictionary<string, object>
					{
						{ AnalyticDataNames.GraphicQuality.ToString(), quality}
					});
			}

		}

		private void Initialize()
		{
			// Unknown names fall to index 1, Normal. From OnEnable, a changed slider value fires
			// the Awake subscription too.
			switch (Quality.Current)
			{
				case "Fast":
					qualitySlider.value = 0;
					break;
				case "Improved":
					qualitySlider.value = 2;
					break;
				default:
					qualitySlider.value = 1;
					break;
			}
		}
	}
}

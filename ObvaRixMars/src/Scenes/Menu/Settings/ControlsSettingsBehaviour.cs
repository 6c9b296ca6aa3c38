/*
 * Binds the joystick settings controls to PrefsStorage. Awake sets the slider range before loading
 * the stored values, then subscribes both controls so that each change is written back. Toggle
 * changes also play a click sound, and slider changes refresh the shown value.
 */
using System.Globalization;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
	public class ControlsSettingsBehaviour : MonoBehaviour
	{
		public const float MinSensitivity = 3f;
		public const float MaxSentitivity = 12f;

		[SerializeField] private Toggle fixedJoystickToggle;
		[SerializeField] private Slider sesitivityJoystickSlider;
		[SerializeField] private Text valueText;

		[UsedImplicitly]
		private void Awake()
		{
			// initialize controls with storage values 
			sesitivityJoystickSlider.minValue = MinSensitivity;
			// The range is set before the value because Unity clamps a Slider's value to its
			// current range, which defaults to 0 to 1.
			sesitivityJoystickSlider.maxValue = MaxSentitivity;
			fixedJoystickToggle.isOn = PrefsStorage.Instance.FixedJoystick;
			sesitivityJoystickSlider.value = PrefsStorage.Instance.SensitivityJoystick;

			// subscribe update values
			fixedJoystickToggle.OnValueChangedAsObservable().Subscribe(FixedJoystickUpdate);
			// UniRx's OnValueChangedAsObservable also emits the current value on subscribe, which
			// is what first fills valueText.
			sesitivityJoystickSlider.OnValueChangedAsObservable().Subscribe(SensitivityJoystickUpdate);
		}

		private void FixedJoystickUpdate(bool value)
		{
			PrefsStorage.Instance.FixedJoystick = value;
			SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
		}

		private void SensitivityJoystickUpdate(float value)
		{
			PrefsStorage.Instance.SensitivityJoystick = value;
			// The label shifts the range to start at 1: a value of 3 shows 3 - (3 - 1) = 1, and 12
			// shows 10.
			valueText.text = (value - (MinSensitivity - 1)).ToString(CultureInfo.InvariantCulture);
		}
	}
}

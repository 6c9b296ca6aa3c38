/*
 * Plays the configured sound in the configured scene whenever the toggle value changes, unless
 * that sound is already playing. Reset fills in the toggle from the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Navigation;

namespace ObvaRix.Mars.Scenes.SharedElements.Sounds
{
	public class ToggleSoundBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Toggle toggle;
		
		[SerializeField]
		private WxScene scene;
		
		[SerializeField]
		private Sound sound;

		private void Reset()
		{
			toggle = GetComponent<Toggle>();
		}

		private void Awake()
		{
			toggle.OnValueChangedAsObservable()
				.Subscribe(_ =>
				{
					SoundsManagerBehaviour.PlaySoundNotDuplicate(scene, sound);
				})
				.AddTo(this);
		}
	}
}

/*
 * Keeps two toggles in step with the effects and sound flags held in PrefsStorage, and writes each
 * change back with a click sound. Awake copies the stored flags onto the toggles and then
 * subscribes, so that first copy writes nothing back. OnEnable copies them again each time the
 * screen is shown. The subscriptions are tied to this component's lifetime through AddTo.
 */
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    public class AudioSettingsScreenBehaviour : MonoBehaviour
    {
        [SerializeField] private Toggle effectsToggle;
        [SerializeField] private Toggle soundToggle;

        [UsedImplicitly]
        private void Awake()
        {
            // This runs before the subscriptions exist, so setting isOn here only shows the stored
            // values and plays no click.
            Init();
            effectsToggle.OnValueChangedAsObservable()
                .Subscribe(EffectSliderUpdated)
                .AddTo(this);
            soundToggle.OnValueChangedAsObservable()
                .Subscribe(ToggleSoundUpdated)
                .AddTo(this);
        }

        private void OnEnable()
        {
            // If a stored flag differs from its toggle, this assignment fires that toggle's
            // handler, which writes the same value back and plays the click.
            Init();
        }

        private void Init()
        {
            effectsToggle.isOn = PrefsStorage.Instance.EffectsEnabled;
            soundToggle.isOn = PrefsStorage.Instance.SoundEnabled;
        }

        private void EffectSliderUpdated(bool value)
        {
            PrefsStorage.Instance.EffectsEnabled = value;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
        }

        private void ToggleSoundUpdated(bool isOn)
        {
            PrefsStorage.Instance.SoundEnabled = isOn;
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
        }
    }
}

/*
 * Switches the settings screen between its account, game and controls pages using three tab
 * toggles, and opens the legal documents in the browser. Awake builds two dictionaries that link
 * each string key to its page and to its toggle. When a toggle turns on, SetPage uses those
 * dictionaries to show only the matching page, turn the other toggles off and recolor all three.
 * The screen always opens on the account page.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    public class SettingsNavigationBehaviour : MonoBehaviour
    {
        private const string SelectedColor = "#4D4C5F";
        private const string UnselectedColor = "#24232C";

        private const string AccountKey = "Account";
        private const string GameKey = "Game";
        private const string ControlsKey = "Controls";
        private const string TermsOfUseAppleUrl = "https://studio.example/privacy/tls-eula-apple.pdf";
        private const string TermsOfUseGoogleUrl = "https://studio.example/privacy/tls-eula-google.pdf";
        private const string PrivacyPolicyUrl = "https://studio.example/privacy/tls-privacy-policy.pdf";   
        
        [Header("Pages")]
        [SerializeField] private GameObject accountPageLayout;
        [SerializeField] private GameObject gamePageLayout;
        [SerializeField] private GameObject controlsPageLayout;
        [Header("Buttons")]
        [SerializeField] private Toggle accountToggle;
        [SerializeField] private Toggle gameToggle;
        [SerializeField] private Toggle controlsToggle;
        [Header("Info")] 
        [SerializeField] private Button termsOfUseButton;
        [SerializeField] private Button privacyPolicyButton;

        /// <summary>
        /// Both dictionaries use the same three keys. SetPage depends on that to pair each page
        /// with its toggle.
        /// </summary>
        private Dictionary<string, GameObject> allPageLayouts;
        private Dictionary<string, Toggle> allToggle;

        [UsedImplicitly]
        private void Awake()
        {
            allPageLayouts = new Dictionary<string, GameObject>
            {
                {AccountKey, accountPageLayout},
                {GameKey, gamePageLayout},
                {ControlsKey, controlsPageLayout}
            };
            allToggle = new Dictionary<string, Toggle>
            {
                {AccountKey, accountToggle},
                {GameKey, gameToggle},
                {ControlsKey, controlsToggle}
            };

            // Only the true events pass. The false events that SetPage raises when it turns the
            // other toggles off are ignored, so they never start another page switch.
            accountToggle.OnValueChangedAsObservable()
                .Where(x => x)
                .Subscribe(x => SetPage(AccountKey));

            gameToggle.OnValueChangedAsObservable()
                .Where(x => x)
                .Subscribe(x =>
                {
                    SetPage(GameKey);
                });
            
            controlsToggle.OnValueChangedAsObservable()
                .Where(x => x)
                .Subscribe(x =>
                {
                    SetPage(ControlsKey);
                });
            
            termsOfUseButton.OnClickAsObservable()
                .Subscribe(x =>
                {
                    // The platform check picks which terms-of-use document opens: one for Apple
                    // platforms and another for every other platform.
                    GetLink(RichUnity.IsApple() ? TermsOfUseAppleUrl : TermsOfUseGoogleUrl);
                });
            privacyPolicyButton.OnClickAsObservable()
                .Subscribe(x =>
                {
                    GetLink(PrivacyPolicyUrl);
                });

            // The account page is shown at start, whatever state the toggles and pages were left
            // in.
            SetPage(AccountKey);
        }

        private void SetPage(string key)
        {
            foreach (KeyValuePair<string, GameObject> pageLayout in allPageLayouts)
            {
                var page = pageLayout.Value;
                // Every page is set active or inactive, so exactly one page with a matching key
                // stays visible.
                page.SetActive(key == pageLayout.Key);
            }
            foreach (KeyValuePair<string, Toggle> toggles in allToggle)
            {
                var toggle = toggles.Value;
                // Turning the chosen toggle on from off fires its handler, which calls SetPage
                // again. By then every toggle already holds its final value, so no further events
                // fire and the nested call ends. The color is then set from the value just
                // assigned.
                toggle.isOn = key == toggles.Key;
                toggle.image.color = toggle.isOn ? SelectedColor.TryParseColor() : UnselectedColor.TryParseColor();
            }
        }

        private void GetLink(string url)
        {
            Application.OpenURL(url);
        }
    }
}

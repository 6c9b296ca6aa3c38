/*
 * Popup listing how many collection points each card rarity is worth. Awake wires each close
 * button to Close. Open rebuilds the texts from the current meta settings before the base class
 * shows the popup, so changed settings appear on every open. The inspector sets up the rarity rows
 * as RarityInfo entries, and each entry names its title text, info text and rarity.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Settings;
using MetaSettings = ObvaRix.Mars.Settings.Meta.MetaSettings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots.CardPowerLevel
{
    public class PowerLevelPopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField]
        private List<RarityInfo> rarityInfos = new List<RarityInfo>();

        [SerializeField]
        private Button[] closeButtons;

        private void Awake()
        {
            foreach (Button button in closeButtons)
            {
                button
                    .OnClickAsObservable()
                    .Subscribe(_ => Close())
                    .AddTo(this);
            }
        }

        /// <summary>
        /// Inspector row that binds a title text and an info text to one rarity.
        /// </summary>
        [System.Serializable]
        public class RarityInfo
        {
            [SerializeField]
            private Text titleText;

            [SerializeField]
            private Text infoText;

            [SerializeField]
            private RarityToken rarity;

            public Text TitleText
            {
                get { return titleText; }
            }

            public Text InfoText
            {
                get { return infoText; }
            }

            public RarityToken Rarity
            {
                get { return rarity; }
            }
        }

        public override void Open()
        {
            // Texts are written before base.Open, so the popup never appears with values from an
            // earlier open.
            UpdateText();
            base.Open();
        }

        private void UpdateText()
        {
            // Read fresh from the shared settings on every open.
            int commonRarityPower = MetaSettings.Settings.CommonSettings.CommonCardPower;
            int uncommonRarityPower = MetaSettings.Settings.CommonSettings.UncommonCardPower;
            int rareRarityPower = MetaSettings.Settings.CommonSettings.RareCardPower;

            // Entries whose rarity is not Common, Uncommon or Rare are left unchanged; several
            // entries with the same rarity all get the same text.
            foreach (RarityInfo info in rarityInfos)
            {
                if (info.Rarity == RarityToken.Common)
                {
                    info.TitleText.text = @_.GetString("Common").ToUpper();
                    // Rich text: the formatted point value is colored, followed by the localized
                    // upper-case label.
                    info.InfoText.text = $"- <color='#FFBE27'>{Strings.GetFormatedNumber(commonRarityPower)}</color> {@_.GetString("Collection points").ToUpper()}";
                }
                else if (info.Rarity == RarityToken.Uncommon)
                {
                    info.TitleText.text = @_.GetString("Uncommon").ToUpper();
                    info.InfoText.text = $"- <color='#FFBE27'>{Strings.GetFormatedNumber(uncommonRarityPower)}</color> {@_.GetString("Collection points").ToUpper()}";
                }
                else if (info.Rarity == RarityToken.Rare)
                {
                    info.TitleText.text = @_.GetString("Rare").ToUpper();
                    info.InfoText.text = $"- <color='#FFBE27'>{Strings.GetFormatedNumber(rareRarityPower)}</color> {@_.GetString("Collection points").ToUpper()}";
                }
            }
        }
    }
}

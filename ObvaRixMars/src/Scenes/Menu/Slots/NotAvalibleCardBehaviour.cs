/*
 * A tile for a blueprint the player does not own yet. SetCard stores the blueprint and, when it is
 * not null, fills in the name, icon, both resource counts and a hint line, and tints the top and
 * left bars by rarity. A click on the tile clears the menu's slot selection and opens this
 * blueprint's details.
 */
using System;
using System.Text;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;
using UniRx;


namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class NotAvalibleCardBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Image cardIconImage;
        [SerializeField]
        private Text resourceOneText;
        [SerializeField]
        private Text resourceTwoText;
        [SerializeField]
        private Image topImage;
        [SerializeField]
        private Image leftImage;
        [SerializeField]
        private Button blueprintButton;
        [SerializeField]
        private Text commentText;
        
        private BlueprintDef currentBlueprint;
        
        private void Awake()
        {
            // Wired once in Awake; the handler reads currentBlueprint when clicked, so a reused
            // tile always shows the blueprint set most recently.
            blueprintButton.OnClickAsObservable().Subscribe(_ => this.ShowInfo());
        }
        
        public void SetCard(BlueprintDef blueprint)
        {
            // Stored even when null, in which case a click sends null to SlotInformation and the
            // visuals keep their earlier values.
            this.currentBlueprint = blueprint;

            if (blueprint != null)
            {
                UpdatedTexts(blueprint);
                UpdateColor(blueprint);
            }
        }
        
        private void ShowInfo()
        {
            MainMenuBehaviour.Instance.ResetSelectedState();
            MainMenuBehaviour.Instance.SlotInformation = currentBlueprint;
        }
        
        private void UpdatedTexts(BlueprintDef blueprint)
        {
            this.nameText.text = blueprint.Token.Type.GetLocalizationName();
            this.cardIconImage.sprite = MenuItemStorageBehaviour.Instance.GetTokenIcon(blueprint.Token.Type);
            this.resourceOneText.text = blueprint.Token.CountResource1.ToString();
            this.resourceTwoText.text = blueprint.Token.CountResource2.ToString();
            var powerLevel = MetaManager.Instance.MetaData.PowerLevel;
            // currentBlueprint is the blueprint just passed to SetCard. When its LevelAvailable
            // exceeds the player's PowerLevel, e.g. 5 against 3, the hint shows that level with
            // the "Collection level" text; otherwise it shows "Search in chest".
            this.commentText.text = (currentBlueprint.LevelAvailable > powerLevel) ? $"{currentBlueprint.LevelAvailable} {_.GetString("Collection level").ToUpper()}" : _.GetString("Search in chest").ToUpper();
        }

        private void UpdateColor(BlueprintDef blueprint)
        {
            // Alpha 1f gives the rarity color full opacity.
            var color = MenuStylingBehaviour.Istance.GetCardColor(blueprint.Token.Rarity, 1f);
            this.leftImage.color = color;
            this.topImage.color = color;
        }
    }
}

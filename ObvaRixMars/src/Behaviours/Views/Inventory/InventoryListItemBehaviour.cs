/*
 * Shows one row of the inventory list, filled either with an item or as an empty slot. Render
 * fills the rarity, icon, name, type, count, level and an outline that marks an empty weapon;
 * Empty switches the row to the empty-slot look. Pressing the row toggles its Use and Drop buttons
 * and closes those buttons on every sibling row under the same parent, so only one row shows them
 * at a time. The buttons publish the row's current item id through ActionListener and
 * DropListener. Start wires the buttons up, so those subjects fire only after Start has run.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class InventoryListItemBehaviour : MonoBehaviour
    {
        [SerializeField] private Button actionButton;
        [SerializeField] private Button dropButton;
        [SerializeField] private Image rarityIcon;
        [SerializeField] private Image iconImage;
        [SerializeField] private Image outlineImage;
        [SerializeField] private Text noticeText;
        [SerializeField] private Text typeText;
        [SerializeField] private Text projectilesCountText;
        [SerializeField] private Image projectilesCountImage;
        [SerializeField] private Text levelText;
        [SerializeField] private Image levelLayout;
        [Header("Localization")]
        [SerializeField] private Text useButtonText;
        [SerializeField] private Text dropButtonText;

        private Button itemButton;
        /// <summary>
        /// Set by Render and left as it is by Empty. The Use and Drop buttons are hidden in the
        /// empty state, though.
        /// </summary>
        private string currentItemId;

        /// <summary>
        /// Toggled by PressItem and cleared on this row when a sibling row is pressed.
        /// </summary>
        private bool isPress = false;
        /// <summary>
        /// Set by Empty and cleared by Render. While it is true, pressing the row never shows the
        /// buttons and plays no sound.
        /// </summary>
        private bool isEmpty = false;
        
        private readonly ISubject<string> actionSubject = new Subject<string>();
        private readonly ISubject<string> dropSubject = new Subject<string>();
        
        public IObservable<string> ActionListener =>
            actionSubject;

        public IObservable<string> DropListener =>
            dropSubject;

        #region Unity Events
        [UsedImplicitly]
        private void Start()
        {
            useButtonText.text = _.GetString("Use").ToUpper();
            dropButtonText.text = _.GetString("Drop").ToUpper();

            itemButton = GetComponent<Button>();

            itemButton.onClick.AsObservable()
               .Subscribe(_ =>
               {
                   PressItem();
               });

            actionButton.onClick.AsObservable()
               .Subscribe(_ =>
                {
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                    actionSubject.OnNext(currentItemId);
                });
            
            dropButton.onClick.AsObservable()
               .Subscribe(_ =>
               {
                   SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                   dropSubject.OnNext(currentItemId);
               });
        }
        #endregion

        public void Render(Engine.Models.World.Actor actor, Item item)
        {
            GameObjects.Active(rarityIcon, typeText, projectilesCountText);
            // Starts with the buttons and the outline hidden, so a reused row does not keep the
            // state of an earlier item.
            GameObjects.NotActive(actionButton, dropButton, outlineImage);
            var settings = SimpleStorage.Instance.Db;
            var itemsStorage = ItemsStorageBehaviour.Instance;
            var itemDef = settings.FindItemDef(item);
            // Rarity is looked up by the definition's RootId, not its Id. The icon below uses Id.
            var rarity = MetaSettings.Settings.RarityTokens.GetToken(itemDef.RootId).Rarity;
            
            currentItemId = item.Id;
            rarityIcon.sprite = itemsStorage.IconByDefRarity(rarity);

            // Stackable items hide the projectile image, but their text still shows the
            // inventory-wide stack size.
            if (item.Stackable(settings))
                GameObjects.NotActive(projectilesCountImage);
            else
                GameObjects.Active(projectilesCountImage);
            
            projectilesCountText.text = item.Stackable(settings) ? settings.CurrentItemStackSize(itemDef, actor.Inventory).ToString() : item.CurrentClipSize.ToString();
            iconImage.sprite = itemsStorage.IconByDefId(itemDef.Id);
            noticeText.text = ItemsNamesStorage.GetItemName(itemDef.RootId).ToUpper();
            typeText.text = ItemsNamesStorage.GetTypeName(itemDef.Subkind).ToUpper();
            var level = itemDef.Level;
            if (level != 0)
            {
                GameObjects.Active(levelLayout);
                levelText.text = level.ToString();
            }
            else
            {
                GameObjects.NotActive(levelLayout);
            }
            
            // Clearing this lets a row that was shown as empty react to presses again once it
            // holds an item.
            isEmpty = false;
            if (item.IsEmptyWeapon(settings))
            {
                GameObjects.Active(outlineImage);
            }
        }

        public void Empty()
        {
            GameObjects.NotActive(actionButton, dropButton, rarityIcon, outlineImage, levelLayout, typeText, projectilesCountText);
            noticeText.text = _.GetString("Empty slot").ToUpper();
            isEmpty = true;
        }

        private void PressItem()
        {
            // Every sibling row is expected to carry this component, because its fields are
            // changed directly.
            var itemButtons = transform.parent.GetChildren();
            foreach (var item in itemButtons)
            {
                if (item != gameObject)
                {
                    var itemBehaviour = item.GetComponent<InventoryListItemBehaviour>();
                    itemBehaviour.isPress = false;
                    GameObjects.NotActive(itemBehaviour.actionButton, itemBehaviour.dropButton);
                }
            }

            // For example, pressing row A shows its buttons, pressing A again hides them, and
            // pressing B while A is open resets A and shows B's buttons.
            isPress = !isPress;
            if (isPress && !isEmpty)
            {
                GameObjects.Active(actionButton, dropButton);
            }
            else
            {
                GameObjects.NotActive(actionButton, dropButton);
            }

            if (!isEmpty)
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
        }
    }
}

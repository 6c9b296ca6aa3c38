/*
 * Shows one item from a drop box as a clickable list cell, and reports clicks on it. Render looks
 * up the item's definition and fills in the level badge, clip count, empty-weapon outline, name,
 * type, icon and rarity icon. It also stores the drop box id and the item. The button subscription
 * made in Awake reads those stored values when clicked and emits them through ActionListener.
 * Render must therefore have stored an item before the first click.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class BoxInventoryListItemBehaviour : MonoBehaviour
    {
        [SerializeField] private Button layoutButton;

        [SerializeField] private Image rarityIcon;
        [SerializeField] private Image iconImage;

        [SerializeField] private Text projectilesCountText;

        [SerializeField] private Image outlineImage;

        [SerializeField] private Text noticeText;
        [SerializeField] private Text typeText;

        [SerializeField] private Text levelText;
        [SerializeField] private Image levelLayout;

        /// <summary>
        /// Backs ActionListener; every button press pushes one new args object built from the
        /// fields below.
        /// </summary>
        private readonly ISubject<BoxInventoryListArgs> actionSubject = new Subject<BoxInventoryListArgs>();
        
        /// <summary>
        /// Written only by Render after the definition lookup succeeds, and read at click time, so
        /// a click reports the most recently rendered item.
        /// </summary>
        private string currentDropBoxId;
        private Item currentItem;

        /// <summary>
        /// Payload sent to subscribers on click: the drop box the cell was rendered for and the
        /// clicked item's id.
        /// </summary>
        public class BoxInventoryListArgs
        {
            public const string UnboxedId = "__wx_unboxed";
            
            public BoxInventoryListArgs(string dropBoxId, string itemId)
            {
                DropBoxId = dropBoxId;
                ItemId = itemId;
            }

            public string DropBoxId { get; private set; }
            public string ItemId { get; private set; }
        }

        [UsedImplicitly]
        private void Awake()
        {
            layoutButton.onClick.AsObservable()
                      .Subscribe(
                          _ =>
                          {
                              // currentItem is dereferenced here, so this needs a prior Render
                              // call that got past the definition check.
                              actionSubject.OnNext(new BoxInventoryListArgs(currentDropBoxId, currentItem.Id));
                              SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                          });
        }

        public void Render(string dropBoxId, Item item)
        {
            // These visibility resets run first so a reused cell does not keep the state of an
            // earlier render.
            new [] {typeText, projectilesCountText}.Active();
            new [] {outlineImage}.NotActive();
            
            var storage = ItemsStorageBehaviour.Instance;
            var db = SimpleStorage.Instance.Db;
            
            var itemDef = db.FindItemDef(item);

            // Without a definition the method stops here, so the texts, icons and stored ids from
            // the previous render stay in place.
            if (itemDef == null) return;

            var level = itemDef.Level;
            // A level of 0 hides the badge, but the text is still written.
            levelLayout.gameObject.SetActive(level != 0);
            levelText.text = (level).ToString();

            // For a non-empty item the clip count shows only when the kind is "weapon". An empty
            // weapon gets the outline and no count.
            if (!item.IsEmptyWeapon(db))
            {
                projectilesCountText.text = item.CurrentClipSize.ToString();

                if (itemDef.Kind == "weapon")
                {
                    new [] {projectilesCountText}.Active();
                }
                else
                {
                    new [] {projectilesCountText}.NotActive();
                }
                
                new [] {outlineImage}.NotActive();
            } else
            {
                new [] {outlineImage}.Active();
                new [] {projectilesCountText}.NotActive();
            }

            noticeText.text = ItemsNamesStorage.GetItemName(itemDef.RootId).ToUpper();
            typeText.text = ItemsNamesStorage.GetTypeName(itemDef.Subkind).ToUpper();
            
            currentDropBoxId = dropBoxId;
            currentItem = item;

            iconImage.sprite = storage.IconByDefId(itemDef.RootId);

            var token = MetaSettings.Settings.RarityTokens.GetToken(itemDef.RootId);

            // The rarity sprite is replaced only when a token exists; otherwise the previous
            // sprite is kept.
            if (token != null)
            {
                rarityIcon.sprite = storage.IconByDefRarity(token.Rarity);
            }
        }

        public IObservable<BoxInventoryListArgs> ActionListener => actionSubject;
    }
}

/*
 * Drives the inventory "doll" panel, which has five equip slots: throwable, trap, consumable and
 * two weapon slots. Render resets every slot through Empty and then fills each slot from the
 * actor's doll entries, showing the item's icon, count and level. Clicking a slot calls
 * ShiftSelectLayout, which moves the shared selectLayout popup next to that slot or hides it, and
 * then emits an InventoryDollEvent. The popup's Unequip and Drop buttons use currentSelectLayout
 * and currentActor, both set earlier, to find the chosen item and publish its id. Select, called
 * from outside, sets the Selected flag and recolours the slot outlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class InventoryDollBehaviour : MonoBehaviour
    {
        /// <summary>
        /// These are layout codes for Select's outline colouring. They are separate from the doll
        /// type numbers 1, 5, 6, 7 and 8 that the slot buttons and Render match against.
        /// </summary>
        public const int DollNoneLayout = 0;
        public const int DollWeaponLayout = 1;
        public const int DollThrowableLayout = 2;
        public const int DollConsumableLayout = 3;
        public const int DollTrapLayout = 4;

        /// <summary>
        /// These hex colour strings are parsed by TryParseColor again on every Select call.
        /// </summary>
        private const string NormalOutlineColor = "#FFFFFF32";
        private const string SelectedOutlineColor = "#FFBA00";
        
        /// <summary>
        /// Holds the doll type of the slot that last moved the popup, not a layout code. It starts
        /// at 1, the first weapon slot's type, so Unequip or Drop used before any slot click acts
        /// on that slot.
        /// </summary>
        private byte currentSelectLayout = InventoryDollBehaviour.DollWeaponLayout;
        
        [SerializeField] private Image throwableBackgroundLayout;
        [SerializeField] private Image trapBackgroundLayout;
        [SerializeField] private Image consumableBackgroundLayout;
        [SerializeField] private Image weaponBackgroundLayout;
        [SerializeField] private Image weapon2BackgroundLayout;
        [Header("Slots Icon")]
        [SerializeField] private Image throwableImage;
        [SerializeField] private Image consumableImage;
        [SerializeField] private Image trapImage;
        [SerializeField] private Image weaponImage;
        [SerializeField] private Image weapon2Image;
        [Header("Slots Text")]
        [SerializeField] private Text throwableCountText;
        [SerializeField] private Text consumableCountText;
        [SerializeField] private Text trapCountText;
        [SerializeField] private Text projectilesCountText;
        [SerializeField] private Text projectilesCount2Text;
        [Header("Slots Level")] 
        [SerializeField] private Text slot1LevelText;
        [SerializeField] private Text slot2LevelText;
        [SerializeField] private GameObject slot1LevelObject;
        [SerializeField] private GameObject slot2LevelObject;
        [Header("Slots Button")]
        [SerializeField] private Button throwableButton;
        [SerializeField] private Button consumableButton;
        [SerializeField] private Button trapButton;
        [SerializeField] private Button weaponButton;
        [SerializeField] private Button weapon2Button;
        [Header("Default Slots Sprite")]
        [SerializeField] private Sprite throwDefaultSprite;
        [SerializeField] private Sprite consumableDefaultSprite;
        [SerializeField] private Sprite trapDefaultSprite;
        [SerializeField] private Sprite itemDefaultSprite;
        [Header("Other")]
        [SerializeField] private GameObject selectLayout;
        [SerializeField] private Button selectUnequipButton;
        [SerializeField] private Button selectDropButton;

        /// <summary>
        /// Changed only by Select. While it is true, ShiftSelectLayout leaves the popup alone, but
        /// slot clicks still emit events that carry this value.
        /// </summary>
        public bool Selected { get; private set; }

        private Engine.Models.World.Actor currentActor;
        
        /// <summary>
        /// Subscribers get the clicked slot's doll type plus the current Selected flag. The two
        /// string subjects below carry the id of the item to unequip or drop.
        /// </summary>
        private readonly ISubject<InventoryDollEvent> actionSubject = new Subject<InventoryDollEvent>();
        private readonly ISubject<string> unequipSubject = new Subject<string>();
        private readonly ISubject<string> dropSubject = new Subject<string>();
        
        public class InventoryDollEvent
        {
            public InventoryDollEvent(byte doll, bool selected)
            {
                Doll = doll;
                Selected = selected;
            }

            public byte Doll { get; private set; }
            public bool Selected { get; private set; }
        }

        public IObservable<InventoryDollEvent> ActionListener =>
            actionSubject;

        public IObservable<string> UnequipListener =>
            unequipSubject;

        public IObservable<string> DropListener =>
            dropSubject;

        #region Unity Events

        [UsedImplicitly]
        private void Awake()
        {
            // Finds the first doll entry whose type matches the last-clicked slot. It hides the
            // popup and publishes the item id only if that slot holds an item; an empty slot does
            // nothing and plays no sound.
            selectUnequipButton.onClick.AsObservable()
               .Subscribe(_ =>
               {
                   var doll = (currentActor.Doll != null)
                       ? currentActor.Doll.FirstOrDefault(i => i.DollType == currentSelectLayout)
                       : null;

                   if (doll == null || doll.Item == null)
                       return;

                   SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                   GameObjects.NotActive(selectLayout);
                   unequipSubject.OnNext(doll.Item.Id);
               });

            selectDropButton.onClick.AsObservable()
               .Subscribe(_ =>
               {
                   var doll = (currentActor.Doll != null)
                       ? currentActor.Doll.FirstOrDefault(i => i.DollType == currentSelectLayout)
                       : null;

                   if (doll == null || doll.Item == null)
                       return;

                   SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                   GameObjects.NotActive(selectLayout);
                   dropSubject.OnNext(doll.Item.Id);
               });

            // The throwable, trap and consumable slots pass isTop true, so the popup hangs from
            // the top edge. The two weapon slots below use the default false, so it sits on the
            // bottom edge.
            throwableButton.onClick.AsObservable()
               .Subscribe(_ =>
                {
                    ShiftSelectLayout(throwableButton.gameObject, 5, true);
                    // The event is sent even when ShiftSelectLayout changed nothing, for example
                    // while Selected is true or the slot is empty.
                    actionSubject.OnNext(new InventoryDollEvent(5, Selected));
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });

            trapButton.onClick.AsObservable()
               .Subscribe(_ =>
                {
                    ShiftSelectLayout(trapButton.gameObject, 7, true);
                    actionSubject.OnNext(new InventoryDollEvent(7, Selected));
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });

            consumableButton.onClick.AsObservable()
               .Subscribe(_ =>
                {
                    ShiftSelectLayout(consumableButton.gameObject, 6, true);
                    actionSubject.OnNext(new InventoryDollEvent(6, Selected));
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });

            weaponButton.onClick.AsObservable()
               .Subscribe(_ =>
                {
                    ShiftSelectLayout(weaponButton.gameObject, 1);
                    actionSubject.OnNext(new InventoryDollEvent(1, Selected));
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });

            weapon2Button.onClick.AsObservable()
               .Subscribe(_ =>
                {
                    ShiftSelectLayout(weapon2Button.gameObject, 8);
                    actionSubject.OnNext(new InventoryDollEvent(8, Selected));
                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                });
        }

        [UsedImplicitly]
        private void Start()
        {
            // Uses the default layout 0, so it looks for a doll entry of type 0. If Render has not
            // run yet, currentActor is null, no entry is found and the popup is not moved.
            ShiftSelectLayout(throwableButton.gameObject);
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Hides the popup every time the panel is shown, so a popup left open earlier does not
            // reappear.
            GameObjects.NotActive(selectLayout);
        }

        #endregion

        public void Render(Engine.Models.World.Actor actor)
        {
            // Resets every slot first, so a slot with no matching doll entry, or with no item,
            // keeps its default sprite and a hidden count.
            Empty();
            currentActor = actor;

            var db = SimpleStorage.Instance.Db;
            var itemsStorage = ItemsStorageBehaviour.Instance;
            // A null doll list returns here, after Empty and after currentActor has been replaced.
            if (actor.Doll == null)
                return;

            // If several entries share a doll type, the last one drawn wins. Types other than 1,
            // 5, 6, 7 and 8 leave image null and are skipped.
            foreach (var doll in actor.Doll)
            {
                var image = (Image)null;
                var count = (Text)null;
                var level = (Text)null;
                var levelObject = (GameObject) null;
                if (5 == doll.DollType)
                {
                    image = throwableImage;
                    count = throwableCountText;
                }
                else if (7 == doll.DollType)
                {
                    image = trapImage;
                    count = trapCountText;
                }
                else if (6 == doll.DollType)
                {
                    image = consumableImage;
                    count = consumableCountText;
                }
                else if (1 == doll.DollType)
                {
                    image = weaponImage;
                    count = projectilesCountText;
                    level = slot1LevelText;
                    levelObject = slot1LevelObject;
                }
                else if (8 == doll.DollType)
                {
                    image = weapon2Image;
                    count = projectilesCount2Text;
                    level = slot2LevelText;
                    levelObject = slot2LevelObject;
                }

                if (null != image)
                {
                    if (doll.Item != null)
                    {
                        // The count text is switched on before the definition lookup. If
                        // FindItemDef returns null, the count shows with whatever text it last had
                        // and the sprite stays at its default.
                        GameObjects.Active(count);

                        var dollItem = doll.Item;
                        var itemDef = db.FindItemDef(doll.Item);
                        if (itemDef != null)
                        {
                            // Only the two weapon slots have a level badge. For example, a
                            // definition of level 3 in slot type 1 shows slot1LevelObject with
                            // "3", and level 0 hides the badge.
                            if (null != levelObject && itemDef.Level != 0)
                            {
                                levelObject.SetActive(true);
                                level.text = itemDef.Level.ToString();
                            }
                            else if (null != levelObject)
                            {
                                levelObject.SetActive(false);
                            }
                        
                            image.sprite = itemsStorage.IconByDefId(itemDef.Id);
                            // A stackable item shows the stack size that CurrentItemStackSize
                            // works out from the actor's inventory. Anything else shows the item's
                            // current clip size, for example "12" for a weapon holding 12 rounds.
                            count.text = dollItem.Stackable(db) ? db.CurrentItemStackSize(itemDef, actor.Inventory).ToString() : doll.Item.CurrentClipSize.ToString();
                        }
                    }
                }
            }
        }

        public void Empty()
        {
            // Hides all five counters and both level badges, then puts back the per-slot default
            // sprites. Both weapon slots share itemDefaultSprite.
            GameObjects.NotActive(throwableCountText, trapCountText, consumableCountText, projectilesCountText, projectilesCount2Text);
            GameObjects.NotActive(slot1LevelObject, slot2LevelObject);

            weaponImage.sprite = weapon2Image.sprite = itemDefaultSprite;
            consumableImage.sprite = consumableDefaultSprite;
            throwableImage.sprite = throwDefaultSprite;
            trapImage.sprite = trapDefaultSprite;
        }

        /// <summary>
        /// Colours outlines by layout constant (0 to 4), not by doll type. Layout 0 or any unknown
        /// value highlights all four listed slots, while layout 2 highlights only the throwable
        /// one. Deselecting always resets all five outlines, the trap one included, to the normal
        /// colour.
        /// </summary>
        public void Select(bool isSelected, int layout = InventoryDollBehaviour.DollNoneLayout)
        {
            // Sets the flag before colouring, so slot clicks that come afterwards see the new
            // value.
            Selected = isSelected;

            var images = new List<Image>
            {
                throwableBackgroundLayout,
                consumableBackgroundLayout,
                weaponBackgroundLayout,
                weapon2BackgroundLayout
            };

            if(InventoryDollBehaviour.DollThrowableLayout == layout)
                images = new List<Image> { throwableBackgroundLayout };
            else if(InventoryDollBehaviour.DollConsumableLayout == layout)
                images = new List<Image> { consumableBackgroundLayout };
            else if(InventoryDollBehaviour.DollWeaponLayout == layout)
                images = new List<Image> { weaponBackgroundLayout, weapon2BackgroundLayout };
            else if(InventoryDollBehaviour.DollTrapLayout == layout)
                images = new List<Image> { trapBackgroundLayout };
            
            if (isSelected)
            {
                images.ForEach(image =>
                {
                    image.color = SelectedOutlineColor.TryParseColor();
                });
            }
            else
            {
                // Deselecting ignores the layout argument, because every outline is reset.
                var allBackground = new List<Image>
                {
                    throwableBackgroundLayout,
                    trapBackgroundLayout,
                    consumableBackgroundLayout,
                    weaponBackgroundLayout,
                    weapon2BackgroundLayout
                };
                allBackground.ForEach(image =>
                {
                    image.color = NormalOutlineColor.TryParseColor();
                });
            }
        }

        private void ShiftSelectLayout(GameObject anchorObject, byte layout = InventoryDollBehaviour.DollNoneLayout, bool isTop = false)
        {
            // Matches the layout argument against DollType, so callers pass doll type numbers here
            // rather than the layout codes used by Select.
            var doll = (currentActor != null && currentActor.Doll != null)
                ? currentActor.Doll.FirstOrDefault(i => i.DollType == layout)
                : null;
            
            // The popup is moved only while nothing is selected and the clicked slot holds an
            // item.
            if (!Selected && doll != null && doll.Item != null)
            {
                // An item whose id equals this fixed string never opens the popup.
                // currentSelectLayout also stays unchanged for it.
                if(doll.Item.Id == "__wx_mlee")
                    return;
                
                var component = anchorObject.GetComponent<RectTransform>();
                var selectComponent = selectLayout.GetComponent<RectTransform>();

                // The top-anchored slots get anchor and pivot y 1 and a y offset of -180; the
                // bottom ones get 0 and +180. The popup's x is copied from the slot's local x.
                var anchor = isTop ? 1 : 0;
                var offset = isTop ? -180 : 180;
                selectComponent.anchorMin = new Vector2(selectComponent.anchorMin.x, anchor);
                selectComponent.anchorMax = new Vector2(selectComponent.anchorMax.x, anchor);
                selectComponent.pivot = new Vector2(selectComponent.pivot.x, anchor);
                selectComponent.anchoredPosition = new Vector2(component.localPosition.x, offset);

                // Clicking the same slot again while the popup is open closes it. Clicking a
                // different slot moves the popup and keeps it open.
                if (selectLayout.activeSelf && currentSelectLayout == layout)
                {
                    GameObjects.NotActive(selectLayout);
                }
                else
                {
                    GameObjects.Active(selectLayout);
                }

                // Recorded on both open and close, so the Unequip and Drop handlers act on the
                // slot clicked last.
                currentSelectLayout = layout;
            }
        }
    }
}

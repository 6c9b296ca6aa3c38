/*
 * One equipment slot in the inventory doll overlay. Its inspector-set UI type code maps to an
 * engine doll-type byte, which selects the placeholder type icon shown while the slot is empty.
 * Render shows an item's icon, an optional level badge, and a counter. The counter holds the
 * loaded clip size for weapons and the stack count in the actor's inventory for everything else.
 * Empty restores the placeholder, and SetSelected recolours the outline. Clicks are published as
 * the UI code through ClickListener.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Storage;
using UniRx;

namespace ObvaRix.Mars.Behaviours.Views.Inventory
{
    public class OverlayDollListItemBehaviour : MonoBehaviour
    {
        private const string NormalOutlineColor = "#FFFFFF90";
        private const string SelectedOutlineColor = "#FFBA00";

        /// <summary>
        /// UI-side slot codes, separate from the engine's ActorDefines values. Weapon2 takes 5, out
        /// of numeric order.
        /// </summary>
        public const int Weapon = 1;
        public const int Weapon2 = 5;
        public const int Consumable = 2;
        public const int Throwable = 3;
        public const int Trap = 4;

        [Header("Must be one of above constants")]
        [SerializeField] private int dollType;

        [SerializeField] private Image typeIcon;
        [SerializeField] private Image outlineImage;
        [SerializeField] private Button layoutButton;
        [SerializeField] private Image iconImage;
        [SerializeField] private Text noticeText;
        [SerializeField] private Text levelText;
        [SerializeField] private GameObject levelObject;

        private readonly ISubject<int> clickSubject = new Subject<int>();

        /// <summary>
        /// Any code outside the five constants, including the default 0, maps to DollNone.
        /// </summary>
        public static byte UiDollTypeToDollType(int uiDollType)
        {
            if(uiDollType == Weapon)
            {
                return ActorDefines.DollWeapon;
            } else if(uiDollType == Weapon2)
            {
                return ActorDefines.DollWeapon2;
            } else if(uiDollType == Throwable)
            {
                return ActorDefines.DollThrowable;
            } else if(uiDollType == Consumable)
            {
                return ActorDefines.DollConsumable;
            } else if(uiDollType == Trap)
            {
                return ActorDefines.DollTrap;
            }
            return ActorDefines.DollNone;
        }

        [UsedImplicitly]
        private void Start()
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            var itemStorage = ItemsStorageBehaviour.Instance;

            // The placeholder icon is chosen by the engine doll type, not the UI code.
            typeIcon.sprite = itemStorage.TypeIcon(UiDollTypeToDollType(dollType));

            // Subscribers receive the UI code, and EngineDollType converts it.
            layoutButton.onClick.AsObservable().Subscribe(_ =>
            {
                clickSubject.OnNext(dollType);
            });
        }

        public void Render(Engine.Models.World.Actor actor, Item item)
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            var itemStorage = ItemsStorageBehaviour.Instance;
            // The definition may be null. In that case the level badge is hidden and the icon and
            // counter are left unchanged.
            var itemDef = db.FindItemDef(item);
            // The level is only set when levelObject is assigned.
            if(null != levelObject)
            {
                // The badge is shown only when a definition exists and its level is non-zero.
                levelObject.SetActive(itemDef != null && itemDef.Level != 0);
                if (itemDef != null)
                {
                    levelText.text = itemDef.Level.ToString();
                }
            }
            if (itemDef != null)
            {
                iconImage.sprite = itemStorage.IconByDefId(itemDef.Id);
                // Weapons show rounds in the clip. Other kinds show the definition's stack count
                // across the actor's inventory.
                noticeText.text = itemDef.Kind == "weapon" ? item.CurrentClipSize.ToString() : (db.CurrentItemStackSize(itemDef, actor.Inventory)).ToString();
            }
            // The item visuals and the placeholder icon are swapped, mirroring Empty.
            GameObjects.Active(iconImage, noticeText);
            GameObjects.NotActive(typeIcon);
        }

        /// <summary>
        /// Refreshes only the counter, leaving the icon and level badge as they are.
        /// </summary>
        public void UpdateText(Engine.Models.World.Actor actor, Item item)
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            var itemDef = db.FindItemDef(item);
            if (itemDef != null)
            {
                noticeText.text = itemDef.Kind == "weapon" ? item.CurrentClipSize.ToString() : (db.CurrentItemStackSize(itemDef, actor.Inventory)).ToString();
            }
        }

        public void Empty()
        {
            GameObjects.NotActive(iconImage, noticeText);
            GameObjects.Active(typeIcon);
            if (null != levelObject)
            {
                levelObject.SetActive(false);
            }
        }

        public IObservable<int> ClickListener
        {
            get { return clickSubject; }
        }

        public void SetSelected(bool isSelected)
        {
            // The hex colour strings are parsed on every call. The normal colour carries an alpha
            // component.
            outlineImage.color = isSelected ? RichUnity.TryParseColor(SelectedOutlineColor) : RichUnity.TryParseColor(NormalOutlineColor);
        }

        public int DollType
        {
            get { return dollType; }
        }

        public byte EngineDollType
        {
            get { return UiDollTypeToDollType(dollType); }
        }
    }
}

/*
 * One weapon-type filter tab. Each instance registers in a static list shared by all instances, so
 * selecting one tab marks itself as selected and every other registered tab as unselected.
 * Selecting also writes the tab's weaponType to the filter component on its parent. The All tab
 * keeps only its title and selects itself on Start. Other tabs keep an icon and a "new" marker
 * that shows while any card of a matching type is flagged IsNewCard, tracked through per-card
 * subscriptions rebuilt whenever the card list changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Slots.Filters
{
    public class FilterButtonBehaviour : MetaReflectorBehaviour
    {
        /// <summary>
        /// Shared by every instance; entries are added in Awake and removed in OnDestroy.
        /// </summary>
        private static readonly List<FilterButtonBehaviour> Buttons = new List<FilterButtonBehaviour>();
        
        [SerializeField]
        private WeaponType weaponType;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Image iconImage;

        [Header("Colors")]
        [SerializeField]
        private Color selectedColor;

        [SerializeField]
        private Color unselectedColor;

        [SerializeField]
        private Color selectedIconColor;

        [SerializeField]
        private Color unselectedIconColor;

        [SerializeField]
        private GameObject newObject;
        
        private WeaponTypeCardFilterBehaviourBehaviour cardFilterBehaviourBehaviour;

        private readonly List<IDisposable> eventsSubscription = new List<IDisposable>();
        private void Awake()
        {
            if (!Buttons.Contains(this))
            {
                Buttons.Add(this);
            }
            
            // The filter component must sit on the direct parent, because Selected writes to it.
            cardFilterBehaviourBehaviour = transform.parent.gameObject.GetComponent<WeaponTypeCardFilterBehaviourBehaviour>();

            // The All tab drops the icon and the new marker, and other tabs drop the title; the
            // fields are nulled so later null checks skip them.
            if (weaponType == WeaponType.All)
            {
                Destroy(newObject);
                newObject = null;
                
                Destroy(iconImage.gameObject);
                iconImage = null;
            }
            else
            {
                Destroy(title.gameObject);
                title = null;
                
                iconImage.sprite = MenuItemStorageBehaviour.Instance.GetWeaponTypeIcon(weaponType);
            }
        }

        private void Start()
        {
            if (weaponType == WeaponType.All)
            {
                // Selecting All on Start sets the initial filter and highlight, and also plays the
                // click sound.
                Selected();
            }

            // Only tabs that kept a new marker watch the card list.
            if (newObject != null)
            {
                Init(x => x.Cards, x => x.Cards, BlueprintsUpdated);
            }
        }

        private void BlueprintsUpdated(IEnumerable<BlueprintDef> cardDefs)
        {
            if(newObject == null) return;
            
            // Old subscriptions are disposed first, so a new card list does not leave duplicate
            // handlers on cards.
            RemoveSubscriptions();
            
            if (cardDefs != null)
            {
                foreach (BlueprintDef blueprintDef in cardDefs)
                {
                    var localCard = blueprintDef;
                    // Each card's new-status change recomputes the marker; the local copy keeps
                    // removal bound to the card that was subscribed.
                    eventsSubscription.Add(Observable.FromEvent(x => localCard.UpdatedNewStatus += x, x => localCard.UpdatedNewStatus -= x).Subscribe(x => NewsUpdated()).AddTo(this));
                }
            }

            NewsUpdated();
        }

        private void NewsUpdated()
        {
            if(newObject == null) return;

            // HasFlag is true when every bit of the card's weapon type is set in this tab's
            // weaponType, so a tab whose value combines several types counts cards of each one.
            var isNew = Data.Cards != null && Data.Cards.Any(x => x.IsNewCard && weaponType.HasFlag(x.Token.Type.GetWeaponType()));
            newObject.SetActive(isNew);
        }

        private void OnDestroy()
        {
            Buttons.Remove(this);
            
            RemoveSubscriptions();
        }

        private void RemoveSubscriptions()
        {
            foreach (IDisposable disposable in eventsSubscription)
            {
                disposable?.Dispose();
            }
           
            eventsSubscription.Clear();
        }

        [UsedImplicitly]
        public void Selected()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            cardFilterBehaviourBehaviour.FilterType = weaponType;
            
            UpdatedSelected(true);
            // Other tabs are found through the static list, not through the parent.
            foreach (FilterButtonBehaviour behaviour in Buttons.Where(x => x != this))
            {
                behaviour.UpdatedSelected(false);
            }
        }

        private void UpdatedSelected(bool select)
        {
            if(image != null) image.color = select ? selectedColor : unselectedColor;
            if(iconImage != null) iconImage.color = select ? selectedIconColor : unselectedIconColor;
            if(title != null) title.color = select ? selectedIconColor : unselectedIconColor;
        }
    }
}

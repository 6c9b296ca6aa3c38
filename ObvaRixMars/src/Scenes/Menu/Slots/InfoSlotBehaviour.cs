/*
 * Info panel that sits under a card, with only one panel shown at a time. Each instance joins a
 * static list in Awake; enabling one panel deactivates all the others, and CloseAllInfoSlot hides
 * any that are still active. IsUsing switches between the remove and select buttons.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class InfoSlotBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject selectButton;

        [SerializeField]
        private GameObject removeButton;

        private BaseCardBehaviour cardBehaviour;

        private static readonly List<InfoSlotBehaviour> Slots = new List<InfoSlotBehaviour>();
        
        private bool isUsing;
        public bool IsUsing
        {
            get { return isUsing; }
            set
            {
                isUsing = value;
                UpdateConfigurationButtons();
            }
        }

        private void Awake()
        {
            if (!Slots.Contains(this)) Slots.Add(this);
            // The card is looked up once here, and OnEnable reads its Blueprint, so a
            // BaseCardBehaviour must exist on this object or a parent.
            cardBehaviour = GetComponentInParent<BaseCardBehaviour>();
        }
        
        private void OnDestroy()
        {
            if (Slots.Contains(this))
            {
                Slots.Remove(this);
            }
        }

        private void Start()
        {
            UpdateConfigurationButtons();
        }

        private void OnEnable()
        {
            // The click sound plays only for a panel on a filled card.
            if (cardBehaviour.Blueprint != null)
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            
            // Enabling this panel hides every other registered panel, so at most one registered
            // panel stays active.
            foreach (InfoSlotBehaviour slot in Slots)
            {
                if (slot != this)
                {
                    slot.gameObject.SetActive(false);
                } 
            }
        }

        [UsedImplicitly]
        public void UpdateConfigurationButtons()
        {
            // Both buttons must be assigned; otherwise the buttons are left unchanged.
            if (removeButton != null && selectButton != null)
            {
                removeButton.SetActive(IsUsing);
                selectButton.SetActive(!IsUsing);
            }
        }

        public static void CloseAllInfoSlot()
        {
            foreach (InfoSlotBehaviour slot in Slots)
            {
                // Sound is requested once for each panel actually closed; inactive panels are
                // skipped.
                if (slot.gameObject.activeSelf)
                {
                    slot.gameObject.SetActive(false);
                    SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
                }
            }
        }
    }
}

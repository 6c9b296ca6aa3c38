/*
 * Manages the fixed set of deck slots. It tracks which slot is selected, refreshes slot blueprints
 * from the Cards meta property and acts as a filter that marks cards as in use. A CardChanged from
 * any slot raises FilterUpdated, so listeners run the filters again and get fresh IsUsing flags.
 * Selecting a slot plays a click, marks it, closes info popups and deselects the other slots;
 * WaitForSelect highlights every slot until ClearWaitingState clears all of them and the
 * selection. Background buttons reset the menu's selection state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using UniRx;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class SlotsColectionReflectorBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BlueprintDef>>, IFilter<BlueprintDef>
    {
        public event Action FilterUpdated;
        public event Action<SlotBehaviour> SelectedSlotChanged;

        public IEnumerable<BlueprintDef> SlotBlueprints
        {
            // Lazy: it reflects whatever the slots hold when enumerated, and skips empty slots.
            get { return this.slots.Where(x => x.Blueprint != null).Select(x => x.Blueprint); }
        }
        
        public SlotBehaviour SelectedSlot
        {
            get { return this.selectedSlot; }
            private set
            {
                this.selectedSlot = value;
                
                // Listeners also hear a change to null.
                if (this.SelectedSlotChanged != null)
                {
                    this.SelectedSlotChanged(this.selectedSlot);
                }
            }
        }

        [SerializeField]
        private SlotBehaviour[] slots;
        [SerializeField]
        private Button[] unselectedSlotButtons;
        private SlotBehaviour selectedSlot;

        /// <summary>
        /// Unity calls Reset in the editor, filling the slots array from child SlotBehaviours.
        /// </summary>
        private void Reset()
        {
            slots = GetComponentsInChildren<SlotBehaviour>();
        }

        private void Awake()
        {
            foreach (var slot in slots)
            {
                var localslot = slot;
                Observable
                    .FromEvent<BaseCardBehaviour>(x => localslot.CardChanged += x, x => localslot.CardChanged -= x)
                    .Subscribe(UpdateCard)
                    .AddTo(this);
            }
            
            if (unselectedSlotButtons != null)
            {
                foreach (var unselectedSlotButton in unselectedSlotButtons)
                {
                    unselectedSlotButton.OnClickAsObservable().Subscribe(_ => MainMenuBehaviour.Instance.ResetSelectedState()).AddTo(this);
                }
            }
        }
        
        private void Start()
        {
            Init(x => x.Cards, x => x.Cards);
            // Raises FilterUpdated once at startup so listeners apply IsUsing for the slots'
            // starting cards.
            UpdateCard(null);
        }

        public void SelectSlot(SlotBehaviour slot)
        {
            // Clearing with null stays silent.
            if (slot != null)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, SharedElements.Sounds.Sound.ButtonClick);
            }
            
            SelectedSlot = slot;

            if (SelectedSlot != null)
            {
                SelectedSlot.Selected = true;
                InfoSlotBehaviour.CloseAllInfoSlot();
            }

            // Also runs for null, which then deselects every slot.
            UnSelectedOthersSlot();
        }

        public void WaitForSelect()
        {
            foreach (var slot in slots)
            {
                slot.Selected = true;
            }
        }

        public void ClearWaitingState()
        {
            foreach (var slot in slots)
            {
                slot.Selected = false;
            }
            this.SelectSlot(null);
        }

        /// <summary>
        /// Matches by token type rather than by instance and clears only the first match; cardDef
        /// must not be null.
        /// </summary>
        public void ClearCard(BlueprintDef cardDef)
        {
            var cardInSlot = slots.Where(x => x.Blueprint != null)
                                  .FirstOrDefault(x => x.Blueprint.Token.Type == cardDef.Token.Type);

            if (cardInSlot != null)
            {
                cardInSlot.Clean();
            }
        }

        public IEnumerable<BlueprintDef> Filtering(IEnumerable<BlueprintDef> collection)
        {
            var slotsArr = SlotBlueprints.ToArray();
            // Deferred: IsUsing is set on each element as the result is enumerated, and no element
            // is removed. The slot snapshot is taken when Filtering is called, and Contains uses
            // BlueprintDef's own equality.
            return collection.Select(x =>
            {
                x.IsUsing = slotsArr.Contains(x);
                return x;
            });
        }
        
        private void UnSelectedOthersSlot()
        {
            var slotsWithoutSelection = slots.Where(x => x != selectedSlot);

            foreach (var slot in slotsWithoutSelection)
            {
                slot.Selected = false;
            }
        }
        
        private void UpdateCard(BaseCardBehaviour baseCardBehaviour)
        {
            // The argument is ignored; any slot change just asks the filters to run again.
            if (this.FilterUpdated != null) this.FilterUpdated();
        }

        protected override void UpdatedPropertyValue(IEnumerable<BlueprintDef> value)
        {
            if (value != null)
            {
                // Swaps in the new instances of each slotted token type. If slots hold types A and
                // B and the new value has only A, the B slot gets SetCard(null).
                var needTokens = SlotBlueprints.Select(x => x.Token.Type).ToArray();
                
                var avaibleBlueprints = value.Where(x => needTokens.Contains(x.Token.Type)).ToArray();
                
                foreach (var slot in slots.Where(x => x.Blueprint != null))
                {
                    var blueprintSlot = avaibleBlueprints.FirstOrDefault(x => x.Token.Type == slot.Blueprint.Token.Type);
                    slot.SetCard(blueprintSlot);
                }
            }
        }
    }
}

/*
 * A deck slot card that adds empty and filled visuals and a selection highlight to the inherited
 * card display, working with a slots collection. Clicking an empty slot, or a filled slot that is
 * already highlighted, asks the collection to select it; clicking any other filled slot calls
 * VisibleInfo. Every SetCard switches the empty and filled visuals, fills the card, then clears
 * the collection's selection.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class SlotBehaviour : CardBehaviour
    {
        [Header("SlotBehaviour")]
        [SerializeField]
        private GameObject emptyStatObject;

        [SerializeField]
        private GameObject noEmptyStatObject;

        [SerializeField]
        private GameObject selectedState;
        
        [SerializeField]
        private SlotsColectionReflectorBehaviour slotsColection;

        private bool selected;

        private bool IsEmpty
        {
            get { return Blueprint == null; }
        }

        public bool Selected
        {
            get { return selected; }
            set
            {
                // The highlight object is changed only on an actual change of value; the field is
                // stored either way.
                if (selected != value)
                {
                    UpdateSelcetedState(value);
                }
                
                selected = value;
            }
        }

        [UsedImplicitly]
        public void ClickOnSlot()
        {
            if (IsEmpty)
            {
                slotsColection.SelectSlot(this);
            }
            else
            {
                // When selectedState is not assigned, clicking a filled slot always goes to
                // VisibleInfo.
                if (selectedState != null && selectedState.activeSelf)
                {
                    slotsColection.SelectSlot(this);
                }
                else 
                {
                    VisibleInfo();
                }    
            }
        }

        private void UpdateSelcetedState(bool value)
        {
            selectedState.SetActive(value);
        }

        public override void SetCard(BlueprintDef blueprintInfo = null)
        {
            var visible = blueprintInfo != null;
            // The visuals are switched before base.SetCard fills the card.
            emptyStatObject.SetActive(!visible);
            noEmptyStatObject.SetActive(visible);

            base.SetCard(blueprintInfo);
            // Selection is cleared after any card change, including Clean.
            slotsColection.SelectSlot(null);
        }

        [UsedImplicitly]
        public void Clean()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
            // Calling with no argument passes null, which empties the slot.
            SetCard();
        }
    }
}

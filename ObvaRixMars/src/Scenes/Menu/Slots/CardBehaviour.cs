/*
 * A collection tile that shows one blueprint and an info popup for it. Tapping the tile puts the
 * card straight into the menu's selected deck slot when a slot is selected and the card is not in
 * use; otherwise it clears the selection and opens the popup. The popup's buttons show details,
 * select or remove the card. SetCard refreshes the in-use marker and always hides the popup, so a
 * reused tile never keeps a stale popup open.
 */
using System.Linq.Expressions;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using UniRx;
using UniRx.Async;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class CardBehaviour : BaseCardBehaviour
    {
        [Header("CardBehaviour")]
        [SerializeField]
        private InfoSlotBehaviour infoSlot;
        
        [SerializeField]
        protected GameObject usingState;

        [UsedImplicitly]
        public void InfoClick()
        {
            // Hands the blueprint to the main menu's details view, then hides the popup.
            MainMenuBehaviour.Instance.SlotInformation = this.Blueprint;
            this.infoSlot.gameObject.SetActive(false);
            // Blueprint can be null when SetCard ran without an argument; otherwise the card is
            // marked as seen.
            if (this.Blueprint != null) this.Blueprint.IsNew = false;
        }

        [UsedImplicitly]
        public void SelectClick()
        {
            MainMenuBehaviour.Instance.SelectCardForSlot(this.Blueprint);
            this.infoSlot.gameObject.SetActive(false);
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, SharedElements.Sounds.Sound.ButtonClick);
        }

        [UsedImplicitly]
        public void DeleteClick()
        {
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, SharedElements.Sounds.Sound.ButtonClick);
            MainMenuBehaviour.Instance.RemoveCard(Blueprint);
        }

        [UsedImplicitly]
        public void VisibleInfo()
        {
            // A card already in use is not placed again, so it falls through to opening its popup.
            if (MainMenuBehaviour.Instance.HaveSelectedSlot && Blueprint != null && !Blueprint.IsUsing)
            {
                this.SelectClick();
            }
            else
            {
                MainMenuBehaviour.Instance.ResetSelectedState();
                this.infoSlot.gameObject.SetActive(true);
            }
        }
        
        public override void SetCard(BlueprintDef blueprintInfo = null)
        {
            base.SetCard(blueprintInfo);

            // usingState is optional on the prefab; when it is absent the popup's IsUsing is left
            // untouched as well.
            if (blueprintInfo != null && this.usingState != null)
            {
                this.usingState.SetActive(blueprintInfo.IsUsing);
                this.infoSlot.IsUsing = blueprintInfo.IsUsing;
            }
            
            this.infoSlot.gameObject.SetActive(false);
        }

        public void CloseInfoSlot()
        {
            this.infoSlot.gameObject.SetActive(false);
        }
    }

}

/*
 * Saves which blueprint sits in each deck slot as a list of item ids in player preferences and
 * restores the slots from that list. A CardChanged from any slot writes the ids, with null for
 * empty slots. When the stored value changes, ids are matched to MetaManager's cards by item id,
 * slots are filled by index, and each blueprint placed is flagged IsUsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours;
using UniRx;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class SlotsPlayerPreferencesBehaviour : PlayerPreferencesPropertyReflectorBehaviour<IEnumerable<string>>
    {
        [SerializeField]
        private SlotBehaviour[] slots;

        /// <summary>
        /// True only while UpdateCard writes, so a change notice raised during that write is
        /// ignored.
        /// </summary>
        private bool updatingSlot;

        private void Reset()
        {
            slots = GetComponentsInChildren<SlotBehaviour>();
        }
        
        private void Start()
        {
            Init(x => x.SlotsIds, x => x.SlotsIds);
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
        }

        private void UpdateCard(BaseCardBehaviour card)
        {
            updatingSlot = true;
            // Array position follows slot position: three slots with the middle one empty give
            // [id1, null, id3].
            Data.SlotsIds = slots.Select(x => x.Blueprint != null ? x.Blueprint.Item.Id : null).ToArray();
            updatingSlot = false;
        }

        protected override void UpdatedPropertyValue(IEnumerable<string> value)
        {
            if (updatingSlot)
            {
                return;
            }
            
            if (value != null)
            {
                BlueprintDef[] blueprints = null;

                if (MetaManager.Instance != null && MetaManager.Instance.MetaData != null)
                {
                    // An array is used as it is instead of being copied.
                    var ids = value as string[] ?? value.ToArray();
                    // An id with no matching card turns into null, which empties that slot.
                    blueprints = ids.Select(itemId => itemId != null ?
                                                    MetaManager.Instance.MetaData.Cards.FirstOrDefault(card => card.Item.Id.Equals(itemId)) : null).ToArray();
                }
                
                // Without meta data every slot is cleared.
                blueprints = blueprints ?? new BlueprintDef[slots.Length];
                
                // Runs over the stored ids, so it relies on the stored list having no more entries
                // than there are slots.
                for (var i = 0; i < blueprints.Length; i++)
                {
                    slots[i].SetCard(blueprints[i]);
                    
                    if (blueprints[i] != null)
                    {
                        blueprints[i].IsUsing = true;
                    }
                }
            }
        }
    }
}

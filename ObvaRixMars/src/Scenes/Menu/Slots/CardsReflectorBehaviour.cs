/*
 * Keeps the collection grid in step with the player's cards. When the Cards meta property changes,
 * UpdateCards sorts by LevelAvailable, stores the array and rebuilds the grid. Every filter
 * narrows the list in turn, existing CardBehaviour children are reused first and hidden when there
 * are more tiles than cards, and new prefabs are created for any cards left over. Root blueprints
 * the player does not own then go through the same filters and are laid out the same way with the
 * unavailable-card prefab, after the owned tiles. A FilterUpdated event from any filter reruns the
 * rebuild on the stored array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Slots.Filters;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using UniRx;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class CardsReflectorBehaviour : MetaReflectorBehaviour
    {
        [SerializeField]
        private GameObject slotsPrefab;
        [SerializeField]
        private GameObject []gameObjectsCardFilters;
        [SerializeField]
        private GameObject slotUnavailablePrefab;
        
        private IFilter<BlueprintDef>[] filters;

        /// <summary>
        /// Resolved once, on first use; objects without an IFilter component are dropped, and the
        /// array order sets the order in which filters are applied.
        /// </summary>
        private IFilter<BlueprintDef>[] BlueprintFilters
        {
            get
            {
                if (filters == null)
                {
                    filters = gameObjectsCardFilters
                        .Select(x => x.GetComponent<IFilter<BlueprintDef>>())
                        .Where(x => x != null)
                        .ToArray();
                }
                return filters;
            }
        }

        /// <summary>
        /// Last sorted card set, kept so a filter change can rebuild without waiting for new meta
        /// data.
        /// </summary>
        private BlueprintDef[] currentValue;

        private void Start()
        {
            this.Init<IEnumerable<BlueprintDef>>(x => x.Cards,
                x => x.Cards, UpdateCards);

            foreach (var filter in BlueprintFilters)
            {
                // Each subscription captures its own filter and is disposed together with this
                // component.
                var localFilter = filter;
                Observable
                    .FromEvent(x => localFilter.FilterUpdated += x, x => localFilter.FilterUpdated -= x)
                    .Subscribe(x => UpdatedPropertyValue(currentValue))
                    .AddTo(this);
            }
        }
        
        private void UpdateCards(IEnumerable<BlueprintDef> value)
        {
            // Sorting before filtering fixes tile order, e.g. levels 3, 1, 2 become 1, 2, 3.
            currentValue = value.OrderBy(x => x.LevelAvailable).ToArray();

            UpdatedPropertyValue(currentValue);
        }

        private void UpdatedPropertyValue(BlueprintDef[] value)
        {
            var filtred = Filtering(value);
            var cards = new Queue<BlueprintDef>(filtred);

            // Inactive tiles are included so ones hidden in an earlier pass are reused.
            var slots = this.gameObject.GetComponentsInChildren<CardBehaviour>(true);

            foreach (var slot in slots)
            {
                // With 5 tiles and 3 cards the first three are filled and two are hidden; with 2
                // tiles and 4 cards both are filled and the loop below creates two more.
                var active = cards.Count > 0;

                slot.gameObject.SetActive(active);
                if (active)
                {
                    slot.SetCard(cards.Dequeue());
                }
            }

            // Only cards that found no existing tile remain in the queue here.
            foreach (var card in cards)
            {
                var newCard = Instantiate(slotsPrefab, this.gameObject.transform, false);
                var component = newCard.GetComponent<CardBehaviour>();
                component.SetCard(card);
            }

            // Gets the unfiltered set, so an owned card hidden by a filter is still not listed as
            // unavailable.
            this.UpdateUnavailableBlueprints(value);
        }
        
        private void UpdateUnavailableBlueprints(BlueprintDef[] avalibles)
        {
            if (avalibles != null)
            {
                var slots = this.gameObject.GetComponentsInChildren<NotAvalibleCardBehaviour>(true);

                foreach (var slot in slots)
                {
                    // Detaching and then reattaching every unavailable tile moves them to the end
                    // of the sibling order, after any owned tiles created just above.
                    slot.transform.SetParent(null, false);
                }

                foreach (var slot in slots)
                {
                    slot.transform.SetParent(this.gameObject.transform, false);
                }

                // Root blueprints whose Token differs from the Token of every owned card.
                var filtredTypes = TokenTypeExtensions.GetAllRootBlueprints().Where(x =>
                                                      avalibles.All(a => a.Token != x.Token)).ToArray();
                // Sorted after filtering, and the result goes into the queue that hands cards to
                // the tiles.
                var filtred = this.Filtering(filtredTypes).OrderBy(x => x.LevelAvailable);
                var unavaliblesCards = new Queue<BlueprintDef>(filtred);
                
                foreach (var slot in slots)
                {
                    var active = unavaliblesCards.Count > 0;

                    slot.gameObject.SetActive(active);
                    if (active)
                    {
                        slot.SetCard(unavaliblesCards.Dequeue());
                    }
                }

                foreach (var card in unavaliblesCards)
                {
                    var newCard = Instantiate(slotUnavailablePrefab, this.gameObject.transform, false);
                    var component = newCard.GetComponent<NotAvalibleCardBehaviour>();
                    component.SetCard(card);
                }
            }
        }
        
        /// <summary>
        /// Each filter takes the previous filter's output; with no filters the input comes back
        /// unchanged.
        /// </summary>
        private IEnumerable<BlueprintDef> Filtering(IEnumerable<BlueprintDef> collection)
        {
            var filtred = collection;
            foreach (var filter in BlueprintFilters)
            {
                filtred = filter.Filtering(filtred);
            }
            return filtred;
        }

        /// <summary>
        /// Includes inactive tiles, so no hidden tile keeps its popup open.
        /// </summary>
        public void CloseAllInfo()
        {
            var slots = this.gameObject.GetComponentsInChildren<CardBehaviour>(true);

            foreach (var slot in slots)
            {
                slot.CloseInfoSlot();
            }
        }
    }
}

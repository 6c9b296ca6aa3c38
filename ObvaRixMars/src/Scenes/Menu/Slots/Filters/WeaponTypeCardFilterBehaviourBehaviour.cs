/*
 * Holds the current weapon-type filter for blueprint lists. Every assignment to FilterType, even
 * of the same value, calls CloseAllInfoSlot and raises FilterUpdated. Start does the same once for
 * the initial All value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Scenes.Menu.Slots.Filters
{
    public class WeaponTypeCardFilterBehaviourBehaviour : CloseInfoSlotsBehaviour, IFilter<BlueprintDef>
    {
        private WeaponType filterType = WeaponType.All;

        public event Action FilterUpdated;

        public WeaponType FilterType
        {
            get { return filterType; }
            set
            {
                filterType = value;
                UpdateType();
            }
        }

        private void Start()
        {
            UpdateType();
        }

        public IEnumerable<BlueprintDef> Filtering(IEnumerable<BlueprintDef> collection)
        {
            var result = collection;

            // Where is deferred, so FilterType is read when the result is enumerated, not when
            // Filtering is called.
            result = result.Where(x => FilterType.HasFlag(x.Token.Type.GetWeaponType()));

            return result;
        }

        private void UpdateType()
        {
            CloseAllInfoSlot();
            FilterUpdated?.Invoke();
        }
    }
}

/*
 * Replaces the world's item list with the hive's items for the dispatched wave, pairing each item
 * with its item definition. A null wave, or a wave with no items, leaves World.Items as it was.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    public class WaveReducer : Reducer<Actions.WaveAction>
    {
        // ----------------------------------------------------------------------------------------
        // --------------------------------------------------------------------- INTERFACE IREDUCER
        // ----------------------------------------------------------------------------------------

        public override void Reduce(Engine current, Actions.WaveAction action)
        {
            Models.Wave wave = action.Wave;
            if (null == wave)
                return;


            Models.Settings.ItemDef[] itemsDefs = current.World.SettingsDef.Items;
            var waveItems = current.World.Hive.Items.GetSafe(wave.Id);
            if (false == waveItems.IsNullOrEmpty())
            {
                var mapWaveItems = waveItems.Select(i =>
                {
                    // FirstOrDefault gives a null definition when no id matches, and the search
                    // scans the definitions once for each item.
                    Models.Settings.ItemDef def = itemsDefs.FirstOrDefault(d => d.Id == i.ItemDefId);
                    return new Models.Commons.WorldItem(i, def);
                });

                // ToList runs the mapping once, before the resulting list replaces World.Items.
                var wiws = mapWaveItems.ToList();
                current.World.Items = wiws;
            }
        }
    }
}

/*
 * Creates a fresh World from a hive and its settings, stamped with the current time.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Models.World
{
    public static class WorldDefines
    {
        public static World Inflate(Models.Hive hive, SettingsDef settings, long currentMillis)
        {
            // Only the first entry of hive.Items is used. Each item must match a settings item by
            // ItemDefId or First throws. The item then starts with that definition's StartClip,
            // placed at its point converted to an orientation.
            var items = hive.Items.First().Value.Select(item =>
            {
                var itemDef = settings.Items.First(iDef => iDef.Id == item.ItemDefId);
                return new WorldItem(item.Id, itemDef.StartClip, item.Point.AsOrientation());
            }).ToList();
            
            // Boxes, Traps and Effects start as empty lists, but Sprays is left null.
            var world = new World
            {
                CreatedAt = currentMillis,
                Hive = hive,
                SettingsDef = settings,
                Actors = hive.Actors.Select(a => ActorDefines.Inflate(a, settings)).ToList(),
                Items = items,
                Boxes = new List<DropBox>(),
                Traps = new List<TrapHook>(),
                Effects = new List<Effect>()
            };
            return world;
        }
    }
}

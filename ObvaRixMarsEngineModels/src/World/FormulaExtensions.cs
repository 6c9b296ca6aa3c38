/*
 * Finds the settings item whose Id equals the formula's output item id and returns its Level, or 0
 * when no definition matches.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models.World
{
    public static class FormulaExtensions
    {
        public static int OutputItemLevel(this Formula formula, Db db)
        {
            var item = db.SettingsDef.Items.FirstOrDefault(i => i.Id == formula.OutputItemDefId);
            return item?.Level ?? 0;
        }
    }
}

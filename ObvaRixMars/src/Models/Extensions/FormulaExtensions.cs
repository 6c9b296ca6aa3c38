/*
 * Extension methods that find the owned card for a formula's root item in the meta data, and
 * derive its rarity from that card.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Models.Extensions
{
    public static class FormulaExtensions
    {
        public static BlueprintDef CurrentCardDef(this Formula rootFormula)
        {
            var sdef = MetaSettings.Settings;
            var meta = MetaManager.Instance.MetaData;
            var revCards = meta.Cards.ToList();
            // Collects the ids of every settings item whose RootId equals the formula's
            // RootItemDefId. The first card whose item id is in that list is returned, or null if
            // none matches.
            var connectedIds = sdef.Items
                .Where(i => i.RootId == rootFormula.RootItemDefId)
                .Select(i => i.Id)
                .ToList();
            var ownedItem = revCards.FirstOrDefault(f => connectedIds.Contains(f.Item.Id));
            return ownedItem;
        }

        public static RarityToken Rarity(this Formula rootFormula)
        {
            var ownedItem = rootFormula.CurrentCardDef();
            // Falls back to Common when no owned card matches.
            return ownedItem != null ? (RarityToken) ownedItem.Token.Rarity : RarityToken.Common;
        }
    }
}

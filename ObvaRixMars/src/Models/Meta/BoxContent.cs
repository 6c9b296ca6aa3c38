/*
 * Works out what opening a box gave the player by comparing the player's blueprint counts and soft
 * balance in the box response against the metadata held before opening. Only blueprint types whose
 * count rose are stored, with the size of the rise.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Models.Meta.RequestModels;

namespace ObvaRix.Mars.Models.Meta
{
  public class BoxContent
  {
    public readonly long Soft;

    public readonly Dictionary<TokenType, long> Blueprints;

    public BoxContent(OpenBoxDef obenedBoxData, MetaData metaData)
    {
      var prevItems = metaData.Cards.Select(x => new TypeCountPair<TokenType, long>(x.Token.Type, x.Count)).ToArray();
      var newItems = obenedBoxData.Player.Blueprints.Select(x => new TypeCountPair<TokenType, long>(x.Token.Type, x.Count)).ToArray();

      Blueprints = new Dictionary<TokenType, long>();
      foreach (var newItem in newItems)
      {
        var prevItem = prevItems.FirstOrDefault(x => x.Type == newItem.Type);
        // The earlier metadata has no card of this type, so the whole new count is the gain.
        if (prevItem == null) // this card was unavalible
        {
          Blueprints.Add(newItem.Type, newItem.Count);
          continue;
        }

        // An equal or lower count adds no entry. For example, 3 before and 5 after stores 2. Add
        // throws if the response lists the same type twice.
        if (prevItem.Count >= newItem.Count) // we alredy have this card count
          continue;

        Blueprints.Add(newItem.Type, newItem.Count - prevItem.Count);
      }

      // Plain difference of balances, so it is negative if soft went down.
      Soft = obenedBoxData.Player.Soft - metaData.Soft;
    }
  }
}

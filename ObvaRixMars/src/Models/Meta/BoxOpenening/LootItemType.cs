/*
 * Two loot item kinds: Card is 0 and Soft is 1.
 */
namespace ObvaRix.Mars.Models.Meta.BoxOpenening
{
    public enum LootItemType
    {
        Card,
        Soft
    }
}

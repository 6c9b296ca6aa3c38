/*
 * Records a consume request as the acting identity, a state byte and an item id, all fixed at
 * construction.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class ConsumeAction : IdentityAction
    {
        public byte State { get; private set; }
        public string ItemId { get; private set; }

        public ConsumeAction(byte identity, byte state, string itemId) : base(identity)
        {
            State = state;
            ItemId = itemId;
        }
    }
}

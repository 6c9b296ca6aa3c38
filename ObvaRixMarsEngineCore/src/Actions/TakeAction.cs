/*
 * Names the item an actor takes and, optionally, a drop box id.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class TakeAction : IdentityAction
    {
        public string ItemId { get; private set; }
        public string DropBoxId { get; private set; }

        public TakeAction(byte identity, string itemId, string dropBoxId = "") : base(identity)
        {
            ItemId = itemId;
            // If the caller omits dropBoxId, DropBoxId holds an empty string, not null.
            DropBoxId = dropBoxId;
        }
    }
}

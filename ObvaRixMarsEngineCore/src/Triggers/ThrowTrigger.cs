/*
 * Publishes throw outcomes immediately through Next, carrying whether the throw succeeded, the
 * thrower's identity, the thrown item's id and its position.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class ThrowTrigger : DirectTrigger<ThrowTrigger.ThrowTriggerArgs>
    {
        public class ThrowTriggerArgs
        {
            /// <summary>
            /// All four values are set once here, since the properties have private setters.
            /// </summary>
            public ThrowTriggerArgs(bool success, byte identity, string itemId, Position position)
            {
                Success = success;
                Identity = identity;
                ItemId = itemId;
                Position = position;
            }

            public bool Success { get; private set; }
            public byte Identity { get; private set; }
            public string ItemId { get; private set; }
            public Position Position { get; private set; }
        }
    }
}

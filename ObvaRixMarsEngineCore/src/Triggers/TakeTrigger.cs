/*
 * Publishes take outcomes immediately through Next, each carrying a result code, the actor
 * identity, the item and drop box ids, and an optional dynamic item def.
 */
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Models.Settings;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class TakeTrigger : DirectTrigger<TakeTrigger.TakeTriggerArgs>
    {
        public class TakeTriggerArgs
        {
            /// <summary>
            /// itemDef may be null, and AssembleReducer sends result 2 with all three item fields
            /// null.
            /// </summary>
            public TakeTriggerArgs(byte result, byte identity, string itemId, string dropBoxId, [CanBeNull] DynamicItemDef itemDef)
            {
                Result = result;
                Identity = identity;
                ItemId = itemId;
                DropBoxId = dropBoxId;
                ItemDef = itemDef;
            }

            public byte Result { get; private set; }
            public byte Identity { get; private set; }
            [CanBeNull]
            public string ItemId { get; private set; }
            public string DropBoxId { get; private set; }
            public DynamicItemDef ItemDef { get; private set; }
        }
    }
}

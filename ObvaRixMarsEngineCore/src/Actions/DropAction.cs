/*
 * Names an actor, the item ids to drop and whether resources drop too; the list reference is
 * stored as passed, so later changes by the caller show through.
 */
using System.Collections.Generic;
using Models = ObvaRix.Mars.Engine.Models;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class DropAction : IdentityAction
    {
        public List<string> ItemIds { get; private set; }
        public bool DropResources { get; private set; }

        public DropAction(byte identity, List<string> itemIds, bool dropResources) : base(identity)
        {
            ItemIds = itemIds;
            DropResources = dropResources;
        }
    }
}

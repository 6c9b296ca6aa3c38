/*
 * Turns an inspector string of comma-separated ids into a list of trimmed ids, built on first read
 * and cached for later reads.
 */
namespace ObvaRix.Mars.Behaviours.Items
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using Util;

    public class ItemIdentityBehaviour : MonoBehaviour
    {
        [Header("Comma separated list of strings.")]
        [SerializeField] private string definedIds;

        private List<string> definedIdsBuffer;

        public List<string> DefinedIds
        {
            get
            {
                if (definedIdsBuffer.IsNullOrEmpty())
                {
                    // Empty entries are kept, so "a, ,b" yields "a", "" and "b".
                    definedIdsBuffer = definedIds.Split(',').Select(id => id.Trim()).ToList();
                }

                return definedIdsBuffer;
            }
        }
    }
}

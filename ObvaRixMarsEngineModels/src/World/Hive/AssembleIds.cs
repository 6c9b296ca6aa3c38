/*
 * Builds and parses the id string of an assembled item, which packs a fixed prefix, a generated
 * part and the output item definition id, separated by colons.
 */
using JetBrains.Annotations;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World.Hive {
    public class AssembleIds {
        public const string AssembleItemPrefix = "__wx_assemble";
        
        [CanBeNull]
        public static AssembleIds Parse(string assembleIds) {
            if (string.IsNullOrEmpty(assembleIds)) {
                return null;
            }

            // Parse splits ToString's form back apart: "__wx_assemble:ab12cd:rifle" gives
            // GeneratedId "ab12cd" and OutputItemDefId "rifle"; any other part count, such as an
            // output id containing a colon, yields null.
            var parts = assembleIds.Split(':');
            return parts.CountSafe() != 3
                ? null
                : new AssembleIds(parts[2], parts[1]);
        }

        public static bool IsAssembleId(string id) {
            return !string.IsNullOrEmpty(id) && id.StartsWith(AssembleItemPrefix);
        }

        public AssembleIds(string outputItemDefId, string generatedId = null) {
            OutputItemDefId = outputItemDefId;
            GeneratedId = string.IsNullOrEmpty(generatedId) ? Randoms.RandomStringSimple(6) : generatedId;
        }
        
        public string OutputItemDefId { get; private set; }
        public string GeneratedId { get; private set; }

        public override string ToString() {
            return $"{AssembleItemPrefix}:{GeneratedId}:{OutputItemDefId}";
        }
    }
}

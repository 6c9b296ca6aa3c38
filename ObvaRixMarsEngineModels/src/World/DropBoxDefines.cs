/*
 * Builds drop box ids and the prefixed object names that DropBoxExtentions also uses.
 */
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World
{
    public static class DropBoxDefines
    {
        private const string NamePrefix = "wx:dropbox:";

        public static string RandomId()
        {
            // Ids are random strings requested at length 8.
            return Randoms.RandomStringSimple(8);
        }

        public static string ObjectNameOf(string dropBoxId)
        {
            return NamePrefix + dropBoxId;
        }
    }
}

/*
 * Gives a drop box its prefixed object name, and treats a null or empty Items list as an empty
 * box.
 */
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Models.World
{
    public static class DropBoxExtentions
    {
        public static string ObjectName(this DropBox dropBox)
        {
            return DropBoxDefines.ObjectNameOf(dropBox.Id);
        }

        public static bool IsEmpty(this DropBox dropBox)
        {
            return dropBox.Items.IsNullOrEmpty();
        }
    }
}

// Part of the Unity engine stand-in: UnityEngine.UI.Text, a label: the string and its size held as values.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public int fontSize { get; set; } = 14;
    }
}

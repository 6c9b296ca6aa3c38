/*
 * Kinds of message view, with None as the default value 0.
 */
namespace ObvaRix.Mars.Sources.Scenes.Root.Messages
{
    public enum MessageViewType
    {
        None,
        Message,
        ReleaseNotes,
        UpdateAvailable
    }
}

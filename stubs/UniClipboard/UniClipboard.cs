// Stand-in of the UniClipboard plugin (clipboard stand-in): the copied text is kept in this process,
// not put on the device's clipboard.
public static class UniClipboard
{
    private static string text = string.Empty;

    public static void SetText(string value)
    {
        text = value;
    }

    public static string GetText() => text;
}

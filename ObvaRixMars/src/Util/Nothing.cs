namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// The result of a request whose answer is not read.
    /// </summary>
    public sealed class Nothing
    {
    }
}

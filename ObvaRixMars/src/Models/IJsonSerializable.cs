namespace ObvaRix.Mars.Models
{
    /// <summary>
    /// Marks the client's models that Json reads and writes.
    /// </summary>
    public interface IJsonSerializable
    {
    }
}

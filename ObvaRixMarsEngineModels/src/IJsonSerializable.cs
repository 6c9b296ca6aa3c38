namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// Marks the models that Json reads and writes.
    /// </summary>
    public interface IJsonSerializable
    {
    }
}

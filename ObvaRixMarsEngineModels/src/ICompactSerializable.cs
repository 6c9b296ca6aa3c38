namespace ObvaRix.Mars.Engine.Models
{
    /// <summary>
    /// Marks the models that Compact turns into protobuf bytes and back.
    /// </summary>
    public interface ICompactSerializable
    {
    }
}

/*
 * An immutable pair of a value and its count, each of any type.
 */
namespace ObvaRix.Mars.Models.Meta
{
    public class TypeCountPair<TType, TCount>
    {
        public TypeCountPair(TType type, TCount count)
        {
            Type = type;
            Count = count;
        }

        public TType Type { get; }

        public TCount Count { get; }
    }
}

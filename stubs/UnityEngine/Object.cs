// Stand-in for UnityEngine.Object (Unity engine stand-in): a destroyed object compares equal to null,
// as in Unity.
namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = ReferenceEquals(a, null) || a.Destroyed;
            var bNull = ReferenceEquals(b, null) || b.Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && Destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name ?? GetType().Name;
    }
}

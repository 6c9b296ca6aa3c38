/*
 * Encodes ICompactSerializable objects to protobuf bytes through protobuf-net and decodes them
 * back; FromCompact must be given the type used when encoding, or a base type that lists it with
 * ProtoInclude.
 */
using System.IO;

namespace ObvaRix.Mars.Engine.Models
{
    public static class Compact
    {
        public static byte[] AsCompact<T>(this T obj) where T : ICompactSerializable
        {
            using (var buffer = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(buffer, obj);
                return buffer.ToArray();
            }
        }

        public static T FromCompact<T>(this byte[] bytes) where T : ICompactSerializable
        {
            using (var buffer = new MemoryStream(bytes))
            {
                return ProtoBuf.Serializer.Deserialize<T>(buffer);
            }
        }
    }
}

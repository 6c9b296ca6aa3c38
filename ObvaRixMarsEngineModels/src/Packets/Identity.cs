/*
 * Carries one inner packet as raw compact bytes, tagged with a sender byte and a payload-type
 * byte, so one protobuf contract can carry any ICompactSerializable. New encodes the payload and
 * GetBytesAs decodes it again.
 */
using JetBrains.Annotations;
using ProtoBuf;

namespace ObvaRix.Mars.Engine.Models.Packets
{
    [ProtoContract]
    public class Identity : ICompactSerializable
    {
        /// <summary>
        /// Encodes arg at once. Any later change to arg does not reach the stored bytes.
        /// </summary>
        public static Identity New<T>(byte who, byte type, T arg) where T : ICompactSerializable
        {
            return new Identity(who, type, Compact.AsCompact(arg));
        }

        [UsedImplicitly]
        private Identity() { }

        public Identity(byte who, byte payloadType, byte[] payloadBytes)
        {
            Who = who;
            PayloadType = payloadType;
            PayloadBytes = payloadBytes;
        }

        [ProtoMember(1)]
        public byte Who { get; private set; }

        [ProtoMember(2)]
        public byte PayloadType { get; private set; }

        [ProtoMember(3)]
        public byte[] PayloadBytes { get; private set; }

        /// <summary>
        /// PayloadType is not checked here, so the caller must pass the same T that built the
        /// bytes.
        /// </summary>
        public T GetBytesAs<T>() where T : ICompactSerializable
        {
            return Compact.FromCompact<T>(PayloadBytes);
        }
    }
}

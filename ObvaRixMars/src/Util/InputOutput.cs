/*
 * Copies a stream in 16 KB chunks from its current position to its end. ToArray gathers those
 * bytes into a new array through a MemoryStream.
 */
using System.IO;

namespace ObvaRix.Mars.Util
{
    public static class InputOutput
    {
        const int InternalBufferSize = 16384;

        public static void CopyTo(Stream src, Stream dst, int size = InternalBufferSize)
        {
            var buffer = new byte[size];
            int b;
            while ((b = src.Read(buffer, 0, buffer.Length)) > 0)
            {
                // Only the b bytes actually read are written, since a read may fill just part of
                // the buffer.
                dst.Write(buffer, 0, b);
            }
        }

        public static byte[] ToArray(Stream src, int size = InternalBufferSize)
        {
            var output = new MemoryStream();
            CopyTo(src, output, size);
            return output.ToArray();
        }
    }
}

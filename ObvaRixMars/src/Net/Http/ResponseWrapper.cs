namespace ObvaRix.Mars.Net.Http
{
    /// <summary>
    /// The body of a successful answer, as the server sent it.
    /// </summary>
    public class ResponseWrapper
    {
        public ResponseWrapper(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; }

        public bool IsEmpty()
        {
            return Bytes == null || Bytes.Length == 0;
        }
    }
}

using System;

namespace ObvaRix.Mars.Status
{
    /// <summary>
    /// A number kept masked in memory, so that a memory editor cannot find the currency by its
    /// value. A default one holds 0 and is not set.
    /// </summary>
    public struct SecretLongNumber
    {
        private static readonly Random Random = new Random();

        private long mask;
        private long masked;

        public bool WasSet { get; private set; }

        public long Value
        {
            get => masked ^ mask;
            set
            {
                lock (Random)
                {
                    mask = Random.NextInt64();
                }

                masked = value ^ mask;
                WasSet = true;
            }
        }

        public void ResetValue()
        {
            mask = 0;
            masked = 0;
            WasSet = false;
        }
    }
}

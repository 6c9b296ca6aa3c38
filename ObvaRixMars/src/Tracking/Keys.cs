namespace ObvaRix.Mars.Tracking
{
    /// <summary>
    /// Это метрики, по которым обрабатывается ачивка и квесты
    /// </summary>
    /// <remarks>
    /// Они пронумерованы отдельно для квестов и ачивок, так как это часть протокола
    /// </remarks>
    public static class Keys
    {
        /// <summary>
        /// These numbers are part of the protocol, so they must stay fixed.
        /// </summary>
        public const int Damage = 1;
        public const int Take = 2;
        public const int Assemble = 3;
        public const int Distance = 4;
        public const int Land = 5;
        public const int Resource1 = 6;
        public const int Resource2 = 7;
        
        /// <summary>
        /// The jump to 33 is deliberate. The numbers here come from the protocol, not from the
        /// order of the members.
        /// </summary>
        public const int AssembleWeapon = 33;
        public const int AssembleConsumable = 34;
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Indicates the source from which data is to be loaded.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Indicates that data may be loaded from a cache or from the network.
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Indicates that data will be loaded from the network only.
        /// </summary>
        ReadNetworkOnly,
    }
}

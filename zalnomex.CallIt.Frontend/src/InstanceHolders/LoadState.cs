namespace InstanceHolders
{
    /// <summary>
    /// Load status of a resource
    /// </summary>
    internal enum LoadState
    {
        /// <summary>
        /// None is zero, so an unset LoadState field reads as None.
        /// </summary>
        None = 0,

        Loading = 1,

        Loaded = 2,

        Failed = 4
    }
}

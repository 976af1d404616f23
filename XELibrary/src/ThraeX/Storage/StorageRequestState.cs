namespace ThraeX.Storage
{
    /// <summary>
    /// Where the title storage request stands.
    /// </summary>
    public enum StorageRequestState
    {
        /// <summary>
        /// Nothing has been asked yet.
        /// </summary>
        Idle,

        /// <summary>
        /// A storage device was chosen. If title storage is no longer connected while in this
        /// state, the device has gone away and a new mount is needed.
        /// </summary>
        Available,

        /// <summary>
        /// Opening the title's container failed; title storage is not connected until mounted
        /// again.
        /// </summary>
        Failed,

        /// <summary>
        /// The mount itself failed: no device could be chosen. Asking again may succeed.
        /// </summary>
        MountRequestFailed
    }
}

namespace Spoids
{
    /// <summary>
    /// error returned by storageManager after calling one of the storage (reading or writing) methods
    /// </summary>
    public enum StorageError
    {
        WRITE_ERROR = 0,
        READ_ERROR = 1,
        /// <summary>
        /// PROFILE_ERROR and GUEST_ERROR are separate values, so callers can tell the two cases
        /// apart.
        /// </summary>
        PROFILE_ERROR = 2, //for when we try to do stuff with a guest account
        GUEST_ERROR = 3,
        NO_STORAGE_DEVICE_ERROR = 4 //when someone somehow loses their storage device (unplugs the stick in mid play, etc)
    }
}

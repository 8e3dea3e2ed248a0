namespace Spoids
{
    /// <summary>
    /// The lock objects shared by the threads that add bullets, enemies, particles and pooled
    /// objects, one object each so that nested locks stay distinct.
    /// </summary>
    static class ThreadLocks
    {
        public static readonly object bulletsLock = new object();
        public static readonly object enemiesLock = new object();
        public static readonly object heatRaySoundLock = new object();
        public static readonly object voltBolterSoundLock = new object();
        public static readonly object objectPoolLock = new object();
        public static readonly object objectPoolLoadingLock = new object();
        public static readonly object particlesLock = new object();
        public static readonly object particleEffectLock = new object();
    }
}

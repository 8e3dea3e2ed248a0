namespace Spoids
{
    /// <summary>
    /// s'all about who goes first
    /// </summary>
    enum WaveEffectDirection : int
    {
        /// <summary>
        /// Says which end of a wave effect goes first.
        /// </summary>
        POSITIVE = 0,
        NEGATIVE = 1
    }
}

namespace Spoids
{
    /// <summary>
    /// determines the background of the game
    /// </summary>
    enum LevelTheme : int
    {
        /// <summary>
        /// Background theme values start at 0.
        /// </summary>
        NORMAL = 0,
        GREEN = 1,
        DESERT = 2,
        FIRE = 3
    }
}

namespace Spoids
{
    // used by the end of round results screen to tell how well the player performed
    public enum MedalType
    {
        /// <summary>
        /// NONE is -1, so the real medals run from 0 upwards and a higher value means a better
        /// result.
        /// </summary>
        NONE = -1,
        BRONZE = 0,
        SILVER = 1,
        GOLD = 2,
        PLATINUM = 3
    }
}

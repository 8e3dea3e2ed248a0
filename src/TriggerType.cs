namespace Spoids
{
    /// <summary>
    /// a mission objective or game end condition can be triggered by one of these categories
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// Listed in the order the values are numbered.
        /// </summary>
        WAVE_NUM = 0,
        HEALTH = 1,
        TIMER_NUM = 2,
        TIMER_VAL = 3,
        LOSE = 4,
        PARTIAL_WIN = 5,
        FULL_WIN = 6,
    }
}

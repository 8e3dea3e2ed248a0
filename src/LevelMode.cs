namespace Spoids
{
    /// <summary>
    /// The two ways to play a mission, in the order LevelModeMenuItem lists its choices, so
    /// (int)LevelMode.X compares with that item's getItemValue().
    /// </summary>
    enum LevelMode
    {
        UNLIMITED = 0,
        STANDARD = 1
    }
}

namespace Spoids
{
    /// <summary>
    /// The inbox tabs, in the order they are added to the tab menu, so (int)MessageTabType.X is
    /// the tab's index there.
    /// </summary>
    enum MessageTabType
    {
        MISSION_MESSAGES = 0,
        REPLY_MESSAGES = 1,
        GAMEINFO_MESSAGES = 2
    }
}

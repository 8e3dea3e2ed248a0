namespace Spoids
{
    /// <summary>
    /// defines the possible types of message, which are either:
    ///     1. a message at the start of the mission - that is MISSION
    ///     2. one of two options that a player can respond to with the use of towers as communication devices - that is REPLY
    ///     3. info for the player during the mission that they should pay attention to and maybe take some action - that is GAMEINFO
    /// </summary>
    enum MessageType : int
    {
        /// <summary>
        /// Only REPLY messages expect the player to answer, using towers.
        /// </summary>
        MISSION = 0,
        REPLY = 1,
        GAMEINFO = 2
    }
}

namespace Spoids
{
    /// <summary>
    /// defines the armor type for enemies and how well bullets will affect them
    /// </summary>
    enum ArmorType : int
    {
        //NOTE: if you change the order or values, a lot of stuff will break, because they're using bit modifiers

        LIGHT = 1,
        /// <summary>
        /// Each value is a single bit, so combinations such as the bullet flag 6 (MEDIUM plus
        /// HEAVY) can be tested with a bitwise AND.
        /// </summary>
        MEDIUM = 2,
        HEAVY = 4,
        FLYING = 8,
    }
}

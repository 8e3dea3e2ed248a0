using System;

namespace Spoids
{
    /// <summary>
    /// Enum for telling what human player is currently doing (these are modes)
    /// </summary>
    public enum InGamePlayerState
    {
        /// <summary>
        /// Values 0 to 2 in the same order as UpgradeSellMenuItemType, but the two enums are
        /// separate types.
        /// </summary>
        BUYING = 0, //the player is selecting a new tower to buy and put on the screen
        MODIFYING = 1, //the player is selecting (that means having already clicked) an existing tower, but hasn't yet decided upgrade or sell
        MOVING = 2 //the player is iterating through the towers with the keyboard
    }
}
